/*
 * Turns the parts of a user-defined filter clause into expression-tree pieces. A property becomes
 * an expression that reads a double from a ParticleBlockadeJoin, an operator becomes a comparison
 * node, and the operand becomes a constant. Property extractors come from the query expression
 * service as standalone lambdas. Each lambda's body is rebound to the caller's parameter, so
 * several clauses can share one parameter and be merged into a single predicate.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using IdsInfrastructure.Services.Filters;
using IdsInfrastructure.Services.Repositories.QueryServices;
using System;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.ProjectItems.Filters
{
    public class FilterClauseService : IFilterClauseService
    {
        private IQueryExpressionService _queryExpressionService;

        public FilterClauseService(IQueryExpressionService queryExpressionService)
        {
            _queryExpressionService = queryExpressionService;
        }

        public Expression ParseClauseProperty(
            ParameterExpression parameter,
            PredicateProperty clauseProperty,
            double sampleFrequency_Hz)
        {
            // Each supported property maps to one prebuilt extractor lambda. Any other property
            // throws NotImplementedException.
            Expression<Func<ParticleBlockadeJoin, double>> extractorExpression = clauseProperty switch
            {
                PredicateProperty.BlockadeBaseline_nA => _queryExpressionService.CreateParticleBlockadeBaselineNaExpression(),
                PredicateProperty.ParticleBlockadeAverageNoise_nA => _queryExpressionService.CreateParticleBlockadeAverageNoiseNaExpression(),
                PredicateProperty.BlockadeMagnitude_nA => _queryExpressionService.CreateParticleBlockadeMagnitudeNaExpression(),
                PredicateProperty.ParticleStartTime_s => _queryExpressionService.CreateParticleBlockadeStartTimeSecondsExpression(),
                PredicateProperty.ParticleDwellTime_ms => _queryExpressionService.CreateParticleBlockadeDurationMillisecondsExpression(),
                PredicateProperty.ParticleFWHM_ms => _queryExpressionService.CreateParticleBlockadeFwhmDurationMillisecondsExpression(),
                PredicateProperty.ParticleFWQM_ms => _queryExpressionService.CreateParticleBlockadeFwqmDurationMillisecondsExpression(),
                PredicateProperty.ParticleDiameter_nM => _queryExpressionService.CreateParticleBlockadeDiameterNmExpression(),
                PredicateProperty.ParticleVolume_nMCubed => _queryExpressionService.CreateParticleBlockadeVolumeNmCubedExpression(),
                PredicateProperty.ParticleCharge_mV => _queryExpressionService.CreateParticleBlockadeChargeMvExpression(),
                _ => throw new NotImplementedException()
            };

            // Only the rebound body is returned, not a lambda. For example, an extractor x => f(x)
            // given caller parameter p becomes f(p).
            return new ParameterReplacer(
                    oldParameter: extractorExpression.Parameters[0],
                    newParameter: parameter)
                .Visit(extractorExpression.Body);
        }

        /// <summary>
        /// Both sides must have a type for which the comparison is defined. A double extractor
        /// against a double constant meets this. Any other operator throws.
        /// </summary>
        public Expression ParseClauseOperator(
            PredicateOperationType predicateOperator,
            Expression lhs,
            Expression rhs) => predicateOperator switch
            {
                PredicateOperationType.GreaterThan => Expression.GreaterThan(lhs, rhs),
                PredicateOperationType.LessThan => Expression.LessThan(lhs, rhs),
                PredicateOperationType.GreaterThanOrEqual => Expression.GreaterThanOrEqual(lhs, rhs),
                PredicateOperationType.LessThanOrEqual => Expression.LessThanOrEqual(lhs, rhs),
                _ => throw new NotImplementedException($"Predicate operation {predicateOperator} is not implemented."),
            };

        /// <summary>
        /// Wraps the operand as a double constant, matching the double produced by the property
        /// extractors.
        /// </summary>
        public Expression ParseClauseNumericOperand(double operand) => Expression.Constant(operand);
    }
}
