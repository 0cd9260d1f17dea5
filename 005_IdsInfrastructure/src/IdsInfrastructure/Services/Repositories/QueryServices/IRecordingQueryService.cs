/*
 * Supplies recording queries (all recordings, orphaned ones, those of one measurement, and the
 * sample recordings of a calibrated measurement) plus four single-recording lookups from a
 * measurement.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IRecordingQueryService
{
	IQueryable<Recording> GetAllFromMeasurement(Measurement measurement);
	IQueryable<Recording> GetAllOrphanRecordings();
	IQueryable<Recording> GetAllRecordings();
	IQueryable<Recording> GetAllSampleRecordingsFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	/// <summary>
	/// These four lookups return a non-nullable Recording rather than a query. Each signature
	/// therefore promises exactly one recording for the given measurement.
	/// </summary>
	Recording GetV1P1FromMeasurement(Measurement measurement);
	Recording GetV1P2FromMeasurement(Measurement measurement);
	Recording GetV2P1FromMeasurement(Measurement measurement);
	Recording GetV3P1FromMeasurement(Measurement measurement);
}
