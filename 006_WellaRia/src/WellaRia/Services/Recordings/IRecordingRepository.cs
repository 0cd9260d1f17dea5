using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Recordings;

/// <summary>
/// The repository for recordings, measurements and blockades
/// </summary>
public interface IRecordingRepository
{
	/// <summary>
	/// Adds a recording to the project. Do not call dispose if you use this method.
	/// </summary>
	/// <param name="recording"></param>
	void Add(Recording recording);
	/// <summary>
	/// Deletes the specified recording and all blockades in it
	/// </summary>
	/// <param name="recording"></param>
	void Delete(Recording recording);
	/// <summary>
	/// Deletes the recording and all blockades in it, but uses a direct delete statement in sql rather than .net
	/// deleting. This means that cascades are performed at the db level. For some large delete operations it's vital, 2025-05-08
	/// </summary>
	/// <param name="recording"></param>
	void DirectDelete(Recording recording);
	/// <summary>
	/// A recording passed to Add must not be disposed by the caller. One from IRecordingFactory
	/// that is never added must be disposed.
	/// </summary>
	Recording Get(object id);
	/// <summary>
	/// Get and Find both take an untyped id, which must match the key type the store uses.
	/// </summary>
	Recording Find(object id);
	/// <summary>
	/// Retrives all recordings.
	/// </summary>
	IEnumerable<Recording> GetAllRecordings();
	/// <summary>
	/// Recordings of one measurement. The Zeta getters below each pick a single recording from a
	/// calibration measurement by voltage and pore position.
	/// </summary>
	IEnumerable<Recording> GetAllFromMeasurement(Measurement measurement);
	/// <summary>
	/// Returns all recordings which are associated with calibration measurements
	/// </summary>
	/// <returns></returns>
	IEnumerable<Recording> GetAllOrphanCalibrationRecordings();
	/// <summary>
	/// Returns all recordings which are associated with sample measurements
	/// </summary>
	/// <returns></returns>
	IEnumerable<Recording> GetAllOrphanSampleRecordings();
	/// <summary>
	/// Returns all recordings which are associated with a voltage and pressure calibration
	/// </summary>
	/// <returns></returns>
	IEnumerable<Recording> GetAllCalibrationRecordings();

	/// <summary>
	/// Gets the voltage calibration recording for the 1st voltage, 1st pore position configuration from within the specified measurement
	/// </summary>
	/// <param name="calibrationMeasurement"></param>
	/// <returns></returns>
	Recording GetZetaV1P1FromCalibrationMeasurement(Measurement calibrationMeasurement);
	/// <summary>
	/// Gets the voltage calibration recording for the 1st voltage, 2nd pore position configuration from within the specified measurement
	/// </summary>
	/// <param name="calibrationMeasurement"></param>
	Recording GetZetaV1P2FromCalibrationMeasurement(Measurement calibrationMeasurement);
	/// <summary>
	/// Gets the voltage calibration recording for the 2nd voltage, 1st pore position configuration from within the specified measurement
	/// </summary>
	/// <param name="calibrationMeasurement"></param>
	Recording GetZetaV2P1FromCalibrationMeasurement(Measurement calibrationMeasurement);
	/// <summary>
	/// Gets the voltage calibration recording for the 3rd voltage, 1st pore position configuration from within the specified measurement
	/// </summary>
	/// <param name="calibrationMeasurement"></param>
	Recording GetZetaV3P1FromCalibrationMeasurement(Measurement calibrationMeasurement);
}
