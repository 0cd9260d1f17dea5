/*
 * Every method returns an unexecuted IQueryable<Blockade>, so results can be composed further. The
 * last three methods take a query and narrow, page or sort it, so calls can be chained.
 */
using System.Linq.Expressions;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

/// <summary>
/// Queries of the blockades of a project item, with the item's filters applied.
/// </summary>
public interface IBlockadeQueryService
{
    IQueryable<Blockade> GetBlockadeById(object id);
    IQueryable<Blockade> GetAll();
    IQueryable<Blockade> GetAllFromRecording(Recording recording);
    IQueryable<Blockade> GetAllFromRecordingInMeasurement(Recording recording, Measurement measurement);
    IQueryable<Blockade> GetAllFromMeasurementSubset(MeasurementSubset measurementSubset);
    IQueryable<Blockade> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
    IQueryable<Blockade> GetUnfilteredFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
    /// <summary>
    /// The arguments are medians and standard deviations of magnitude, noise and FWQM, in the units
    /// given by their suffixes (nA, ms).
    /// </summary>
    IQueryable<Blockade> GetValidZetaCalibrationBlockades(IQueryable<Blockade> blockades, double magnitudeMedian_nA,
        double noiseMedian_nA, double fwqmMedian_ms, double magnitudeSd_nA, double noiseSd_nA, double fwqmSd_ms);
    /// <summary>
    /// sortExpression sets the order the page is taken in; orderByAscending defaults to true.
    /// </summary>
    IQueryable<Blockade> GetPageFromBlockades(IQueryable<Blockade> blockades, int pageIndex, int pageSize,
        Expression<Func<Blockade, double>> sortExpression, bool orderByAscending = true);
    IQueryable<Blockade> Sort<TPropertyType>(IQueryable<Blockade> blockades, Expression<Func<Blockade, TPropertyType>> sortExpression);
}
