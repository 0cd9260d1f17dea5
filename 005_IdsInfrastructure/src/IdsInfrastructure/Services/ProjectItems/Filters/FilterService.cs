/*
 * Builds a predicate over ParticleBlockadeJoin rows for a project item from that item's
 * user-defined clauses. GetFilterExpression creates one shared parameter and dispatches on the
 * item's type. Each clause is turned into a comparison by the clause service, using that
 * parameter. The comparisons are chained with AndAlso, starting from the constant true. A row
 * therefore has to satisfy every clause, and an empty clause list accepts every row. Recordings
 * and calibrated measurements without a Filter get a lambda that always returns true. A
 * measurement subset supplies its clauses directly.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using IdsInfrastructure.Services.Filters;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.ProjectItems.Filters
{
    public class FilterService : IFilterService
    {
        private IFilterClauseService _filterClauseService;

        public FilterService(IFilterClauseService filterClauseService)
        {
            _filterClauseService = filterClauseService;
        }

        /// <summary>
        /// Builds property, then operand, then combines them with the operator. For example,
        /// BlockadeMagnitude_nA, GreaterThan and 0.5 give extract(p) &gt; 0.5.
        /// </summary>
        private Expression _parseUserDefinedClause(
            ParameterExpression parameterExpression,
            IUserDefinedClause clause,
            double sampleFrequency_Hz)
        {
            Expression propertyExpression = _filterClauseService.ParseClauseProperty(
                parameterExpression,
                clause.PredicateProperty,
                sampleFrequency_Hz);

            Expression operandExpression = _filterClauseService.ParseClauseNumericOperand(clause.NumericOperand);

            return _filterClauseService.ParseClauseOperator(clause.PredicateOperation, propertyExpression, operandExpression);
        }

        /// <summary>
        /// Only recordings pass a real sample frequency, taken from the recording itself.
        /// </summary>
        private Expression<Func<ParticleBlockadeJoin, bool>> _getRecordingFilterExpression(
            ParameterExpression parameterExpression,
            Recording recording)
        {
            // The returned lambda has its own parameter rather than the shared one. This is
            // harmless because its body never reads it.
            if (recording.Filter is null)
                return pbj => true;

            // For clauses c1 and c2 the body is AndAlso(AndAlso(true, c1), c2), and evaluation
            // stops at the first false clause.
            return Expression.Lambda<Func<ParticleBlockadeJoin, bool>>(
                recording.Filter.UserDefinedClauses
                    .Select(clause => _parseUserDefinedClause(parameterExpression, clause, recording.SampleFrequency_Hz))
                    .Aggregate((Expression)Expression.Constant(true), Expression.AndAlso),
                parameterExpression);
        }

        private Expression<Func<ParticleBlockadeJoin, bool>> _getCalibratedMeasurementFilterExpression(
            ParameterExpression parameterExpression,
            CalibratedMeasurement calibratedMeasurement)
        {
            if (calibratedMeasurement.Filter is null)
                return pbj => true;

            return Expression.Lambda<Func<ParticleBlockadeJoin, bool>>(
                calibratedMeasurement.Filter.UserDefinedClauses
                    .Select(clause => _parseUserDefinedClause(parameterExpression, clause, 0))
                    .Aggregate((Expression)Expression.Constant(true), Expression.AndAlso),
                parameterExpression);
        }

        private Expression<Func<ParticleBlockadeJoin, bool>> _getMeasurementSubsetFilterExpression(
            ParameterExpression parameterExpression,
            MeasurementSubset measurementSubset)
        {
            // Unlike the other two kinds, a subset has no optional Filter, so its clause list is
            // read directly.
            return Expression.Lambda<Func<ParticleBlockadeJoin, bool>>(
                measurementSubset.UserDefinedClauses
                    .Select(clause => _parseUserDefinedClause(parameterExpression, clause, 0))
                    .Aggregate((Expression)Expression.Constant(true), Expression.AndAlso),
                parameterExpression);
        }

        public Expression<Func<ParticleBlockadeJoin, bool>> GetFilterExpression(IProjectItem projectItem)
        {
            // This single parameter is shared by every clause, so the whole body refers to one
            // variable, named "particleblockadejoin".
            var parameterExpression = Expression.Parameter(typeof(ParticleBlockadeJoin), nameof(ParticleBlockadeJoin).ToLower());

            // Cases are tested in order, and the first type that matches wins. Any other kind of
            // project item throws.
            switch (projectItem)
            {
                case MeasurementSubset measurementSubset:
                    return _getMeasurementSubsetFilterExpression(parameterExpression, measurementSubset);
                case CalibratedMeasurement calibratedMeasurement:
                    return _getCalibratedMeasurementFilterExpression(parameterExpression, calibratedMeasurement);
                case Recording recording:
                    return _getRecordingFilterExpression(parameterExpression, recording);
                default: throw new NotImplementedException();
            }
        }
    }
}
