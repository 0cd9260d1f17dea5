/*
 * Validates a user-defined calibration configuration and turns it into the configs and entities
 * that a calibrated measurement needs. Selected project item handles are first resolved to
 * recordings, with a measurement handle expanding to its recordings. The check then runs in three
 * stages: structural assertions that throw, a form validation that can end the check early, and
 * hard and soft data-quality checks that run concurrently. Only the form and hard results decide
 * validity, while soft results are only reported. Each public builder reruns the full validity
 * check first and throws ArgumentException when it fails, so callers need no prior call order.
 */
using WellaRia.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements.Calibration;
using WellaRia.Services.Measurements.Calibration.Validation;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;

namespace WellaRia.Services.Measurements
{
    public class CalibratedMeasurementLifeCycleService : ICalibratedMeasurementLifeCycleService
    {
        private readonly IProjectContext _projectContext;
        private readonly ICalibrationConfigurationFormValidationService _formValidationService;
        private readonly IDataQualityService _dataQualityService;
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly ICalibratedMeasurementFactory _calibratedMeasurementFactory;

        public CalibratedMeasurementLifeCycleService(IProjectContext projectContext, ICalibrationConfigurationFormValidationService formValidationService, IDataQualityService dataQualityService, IProjectItemHandleService projectItemHandleService, ICalibratedMeasurementFactory calibratedMeasurementFactory) 
        {
            _projectContext                 = projectContext;
            _formValidationService          = formValidationService;
            _dataQualityService             = dataQualityService;
            _projectItemHandleService       = projectItemHandleService;
            _calibratedMeasurementFactory   = calibratedMeasurementFactory;
        }

        /// <summary>
        /// Copies the name and calibration type from the user config and pairs them with the two
        /// measurements, passing on whatever calibration measurement the caller supplies.
        /// </summary>
        private CalibratedMeasurementConfig _createCalibratedMeasurementConfig(IUserDefinedCalibrationConfig config, Measurement sampleMeasurement, Measurement calibrationMeasurement)
        {
            return new CalibratedMeasurementConfig(config.CalibratedMeasurementName, config.CalibrationType, sampleMeasurement, calibrationMeasurement);
        }

        /// <summary>
        /// Holds failed soft-condition results, split into calibration and sample per-recording
        /// lists, calibration and sample per-group lists, and one pair list; they are reported to
        /// the caller but never affect validity.
        /// </summary>
        private class SoftCheckResults
        {
            public List<FailedRecordingDataQualityCheckResult> CalibrationRecordingSoftConditionResults { get; set; } = new List<FailedRecordingDataQualityCheckResult>();
            public List<FailedRecordingDataQualityCheckResult> SampleRecordingSoftConditionResults { get; set; } = new List<FailedRecordingDataQualityCheckResult>();
            public List<FailedRecordingGroupDataQualitycheckResult> CalibrationRecordingGroupSoftConditionResults { get; set; } = new List<FailedRecordingGroupDataQualitycheckResult>();
            public List<FailedRecordingGroupDataQualitycheckResult> SampleRecordingGroupSoftConditionResults { get; set; } = new List<FailedRecordingGroupDataQualitycheckResult>();
            public List<FailedRecordingGroupPairDataQualityCheckResult> RecordingGroupPairSoftConditionResults { get; set; } = new List<FailedRecordingGroupPairDataQualityCheckResult>();
        }

        /// <summary>
        /// Same split for hard conditions, plus HardConditionsPassed, which holds the AND of all
        /// five hard checks.
        /// </summary>
        private class HardCheckResults
        {
            public bool HardConditionsPassed { get; set; }
            public List<FailedRecordingDataQualityCheckResult> CalibrationRecordingHardConditionResults { get; set; } = new List<FailedRecordingDataQualityCheckResult>();
            public List<FailedRecordingDataQualityCheckResult> SampleRecordingHardConditionResults { get; set; } = new List<FailedRecordingDataQualityCheckResult>();
            public List<FailedRecordingGroupDataQualitycheckResult> CalibrationRecordingGroupHardConditionResults { get; set; } = new List<FailedRecordingGroupDataQualitycheckResult>();
            public List<FailedRecordingGroupDataQualitycheckResult> SampleRecordingGroupHardConditionResults { get; set; } = new List<FailedRecordingGroupDataQualitycheckResult>();
            public List<FailedRecordingGroupPairDataQualityCheckResult> RecordingGroupPairHardConditionResults { get; set; } = new List<FailedRecordingGroupPairDataQualityCheckResult>();
        }

        /// <summary>
        /// Flattens handles into recordings in handle order: a Recording is added as is, a
        /// Measurement contributes all its recordings from the repository, and anything else
        /// throws. Example: [Recording A, Measurement M holding B and C] gives [A, B, C]; a
        /// recording selected both directly and through a measurement appears twice.
        /// </summary>
        private List<Recording> _getAllRecordingsFromProjectItemHandles(IReadOnlyList<ProjectItemHandle> projectItemHandles)
        {
            var result = new List<Recording>();
            foreach(var projectItem in projectItemHandles.Select(_projectItemHandleService.ResolveHandle))
            {
                if(projectItem is Recording recording)
                    result.Add(recording);
                else if (projectItem is Measurement measurement)
                {
                    // A separate unit of work is opened for each measurement handle and disposed
                    // at the end of this block.
                    using var db = _projectContext.CreateUnitOfWork();
                    result.AddRange(db.RecordingRepository.GetAllFromMeasurement(measurement));
                }
                else
                    throw new ArgumentException("Project item handles must resolve to either Recordings or Measurements.");
            }
            return result;
        }

        /// <summary>
        /// Throws only when the calibration handles mix at least one Measurement with at least one
        /// Recording; all-measurement, all-recording or empty lists pass.
        /// </summary>
        private void _assertOnlyCalibrationMeasurementOrCalibrationRecordingSelected(IUserDefinedCalibrationConfig config)
        {
            if(config.CalibrationHandles.Any(h => h.ProjectItemType == typeof(Measurement)))
            {
                if(config.CalibrationHandles.Any(h => h.ProjectItemType == typeof(Recording)))
                    throw new ArgumentException("calibration measurement and calibration recording selected");
            }
        }

        /// <summary>
        /// Together with the mix check, this limits calibration input to either one measurement or
        /// any number of recordings.
        /// </summary>
        private void _assertNoMoreThanOneCalibrationMeasurementSelected(IUserDefinedCalibrationConfig config)
        {
            if(config.CalibrationHandles.Count(h => h.ProjectItemType == typeof(Measurement)) > 1)
            {
                throw new ArgumentException("User cannot select more than one calibration measurement.");
            }
        }

        /// <summary>
        /// Sample input must consist of recordings only; a single Measurement-typed sample handle
        /// throws.
        /// </summary>
        public void _assertSampleMeasurementNotSelected(IUserDefinedCalibrationConfig config)
        {
            if(config.SampleHandles.Any(h => h.ProjectItemType == typeof(Measurement)))
            {
                throw new ArgumentException("Cannot select a sample measurement as part of the calibration configuration.");
            }
        }

        /// <summary>
        /// Each of the five tasks passes its own list in results to the service, so no list is
        /// shared between tasks.
        /// </summary>
        private async Task<HardCheckResults> _hardConditionsPassAsync(IUserDefinedCalibrationConfig config, CalibrationType calibrationType)
        {
            var calibrationRecordings = _getAllRecordingsFromProjectItemHandles(config.CalibrationHandles);
            var sampleRecordings  = _getAllRecordingsFromProjectItemHandles(config.SampleHandles);
            var results = new HardCheckResults();

            // All stops at the first calibration recording whose hard check returns false, so
            // later recordings are not checked and add no failed results; t2 behaves the same for
            // sample recordings.
            var t1 = Task.Run(() => calibrationRecordings.All(r => _dataQualityService.CheckRecordingHardConditions(calibrationType, r, results.CalibrationRecordingHardConditionResults)));
            var t2 = Task.Run(() => sampleRecordings.All(r => _dataQualityService.CheckRecordingHardConditions(calibrationType, r, results.SampleRecordingHardConditionResults)));
            var t3 = Task.Run(() => _dataQualityService.CheckRecordingGroupHardConditions(calibrationType, calibrationRecordings, results.CalibrationRecordingGroupHardConditionResults));
            var t4 = Task.Run(() => _dataQualityService.CheckRecordingGroupHardConditions(calibrationType, sampleRecordings, results.SampleRecordingGroupHardConditionResults));
            var t5 = Task.Run(() => _dataQualityService.CheckRecordingGroupPairHardConditions(calibrationType, calibrationRecordings, sampleRecordings, results.RecordingGroupPairHardConditionResults));

            await Task.WhenAll(t1, t2, t3, t4, t5);

            // Reading Result does not block here because WhenAll has already completed every task;
            // a single false check makes the whole flag false.
            results.HardConditionsPassed = t1.Result && t2.Result && t3.Result && t4.Result && t5.Result;

            return results;
        }

        /// <summary>
        /// Mirrors the hard check, but ForEach visits every recording whatever its outcome, and
        /// nothing is combined into a pass flag.
        /// </summary>
        private async Task<SoftCheckResults> _softConditionsPassAsync(IUserDefinedCalibrationConfig config, CalibrationType calibrationType)
        {
            var calibrationRecordings = _getAllRecordingsFromProjectItemHandles(config.CalibrationHandles);
            var sampleRecordings      = _getAllRecordingsFromProjectItemHandles(config.SampleHandles);
            var results               = new SoftCheckResults();

            var t1 = Task.Run(() => calibrationRecordings.ForEach(r => _dataQualityService.CheckRecordingSoftConditions(calibrationType, r, results.CalibrationRecordingSoftConditionResults)));
            var t2 = Task.Run(() => sampleRecordings.ForEach(r => _dataQualityService.CheckRecordingSoftConditions(calibrationType, r, results.SampleRecordingSoftConditionResults)));
            var t3 = Task.Run(() => _dataQualityService.CheckRecordingGroupSoftConditions(calibrationType, calibrationRecordings, results.CalibrationRecordingGroupSoftConditionResults));
            var t4 = Task.Run(() => _dataQualityService.CheckRecordingGroupSoftConditions(calibrationType, sampleRecordings, results.SampleRecordingGroupSoftConditionResults));
            var t5 = Task.Run(() => _dataQualityService.CheckRecordingGroupPairSoftConditions(calibrationType, calibrationRecordings, sampleRecordings, results.RecordingGroupPairSoftConditionResults));

            await Task.WhenAll(t1, t2, t3, t4, t5);

            return results;
        }

        /// <summary>
        /// Core check shared by both public overloads; configurationValidityResults is null when
        /// the caller only wants the bool, and every write to it is then skipped.
        /// </summary>
        private bool _checkConfigValidity(IUserDefinedCalibrationConfig config, CalibrationConfigurationValidityResults? configurationValidityResults)
        {
            // These assertions throw ArgumentException instead of returning false, so a malformed
            // selection surfaces as an exception from every public method that validates.
            _assertNoMoreThanOneCalibrationMeasurementSelected(config);
            _assertOnlyCalibrationMeasurementOrCalibrationRecordingSelected(config);
            _assertSampleMeasurementNotSelected(config);

            var calibrationRecordings  = _getAllRecordingsFromProjectItemHandles(config.CalibrationHandles);
            var sampleRecordings       = _getAllRecordingsFromProjectItemHandles(config.SampleHandles);
            var calibrationType        = config.CalibrationType;

            var formValid = _formValidationService.ConfigValid(config, calibrationRecordings, sampleRecordings, out List<FailedFormValidationResult> results);
            // Form results are stored before the early return so the caller still sees why the
            // form failed; the data-quality results are left untouched in that case.
            configurationValidityResults?.FormValidityResults.Update(results);

            if (!formValid)
                return false;

            // Both checks are started before waiting so they run concurrently; each resolves the
            // handles to recordings again on its own.
            var t1 = _hardConditionsPassAsync(config, calibrationType);
            var t2 = _softConditionsPassAsync(config, calibrationType);

            // WaitAll blocks the calling thread until both finish; an exception from either check
            // is rethrown here wrapped in an AggregateException.
            Task.WaitAll(t1, t2);

            var hardCheckResults = t1.Result;
            var softCheckResults = t2.Result;
            
            // Calibration and sample lists are concatenated with calibration entries first; the
            // argument order is soft recording, hard recording, soft group, hard group, then hard
            // pair before soft pair.
            configurationValidityResults?.DataQualityCheckResults.Update(softCheckResults.CalibrationRecordingSoftConditionResults.Concat(softCheckResults.SampleRecordingSoftConditionResults).ToList(),
                hardCheckResults.CalibrationRecordingHardConditionResults.Concat(hardCheckResults.SampleRecordingHardConditionResults).ToList(),
                softCheckResults.CalibrationRecordingGroupSoftConditionResults.Concat(softCheckResults.SampleRecordingGroupSoftConditionResults).ToList(),
                hardCheckResults.CalibrationRecordingGroupHardConditionResults.Concat(hardCheckResults.SampleRecordingGroupHardConditionResults).ToList(),
                hardCheckResults.RecordingGroupPairHardConditionResults,
                softCheckResults.RecordingGroupPairSoftConditionResults);

            // Soft results never enter this decision, and formValid is already true here, so the
            // outcome rests on the hard checks.
            return hardCheckResults.HardConditionsPassed && formValid;
        }

        /// <summary>
        /// Validation without result reporting; the builder methods below use it as their guard.
        /// </summary>
        public bool CheckConfigValidity(IUserDefinedCalibrationConfig config)
        {
            return _checkConfigValidity(config, null);
        }

        /// <summary>
        /// results must be a CalibrationConfigurationValidityResults, because the cast throws
        /// InvalidCastException for any other implementation.
        /// </summary>
        public void CheckConfigValidity(IUserDefinedCalibrationConfig config, ICalibrationConfigurationValidityResultsGetter results)
        {
            var resultsConcrete = (CalibrationConfigurationValidityResults)results;
            // Reset runs before TestInProgress is raised, so data from a previous run is not mixed
            // with this one.
            resultsConcrete.Reset();
            results.TestInProgress = true;
            try
            {
                var valid = _checkConfigValidity(config, resultsConcrete);
                resultsConcrete.IsValid = valid;
            }
            finally
            {
                // TestInProgress is lowered even when an assertion throws; IsValid then stays as
                // Reset left it.
                results.TestInProgress = false;
            }
        }

        /// <summary>
        /// Builds a "Sample" measurement config from the sample handles after full validation; the
        /// acquisition metadata comes from the first sample recording only, and the raw
        /// concentration and nanopore zeta are left null.
        /// </summary>
        public MeasurementConfig GetSampleMeasurementConfig(IUserDefinedCalibrationConfig calibratedMeasuremntConfig)
        {
            if (!CheckConfigValidity(calibratedMeasuremntConfig))
                throw new ArgumentException("The provided calibrated measurement configuration is not valid.");

            // The cast relies on the sample assertion having rejected Measurement-typed handles;
            // First throws if SampleHandles is empty.
            var firstRecording = (Recording)_projectItemHandleService.ResolveHandle(calibratedMeasuremntConfig.SampleHandles.First());

            var config = new MeasurementConfig(
                calibratedMeasuremntConfig.SampleHandles,
                RecordingType.Sample,
                calibratedMeasuremntConfig.CalibrationType,
                "Sample",
                firstRecording.ElectrolyteType,
                firstRecording.ElectrolyteName,
                firstRecording.DilutionFactor,
                firstRecording.NanoporeId,
                firstRecording.DeviceType,
                firstRecording.SampleFrequency_Hz,
                firstRecording.RecordingStretch,
                null,
                null,
                calibratedMeasuremntConfig.CalibrationParticleZetaMean_mV
            );
            
            return config;        
        }

        /// <summary>
        /// Builds the "Calibrant" config from the calibration recordings, and throws
        /// InvalidOperationException when an existing calibration measurement handle was chosen.
        /// </summary>
        public MeasurementConfig GetCalibrationMeasurementConfig(IUserDefinedCalibrationConfig calibratedMeasuremntConfig)
        {
            if (!CheckConfigValidity(calibratedMeasuremntConfig))
                throw new ArgumentException("The provided calibrated measurement configuration is not valid.");
            
            if(calibratedMeasuremntConfig.CalibrationMeasurementHandle != null)
                throw new InvalidOperationException("Cannot get Calibration Measurement config because user selected an existing calibration measurement");

            var firstRecording          = (Recording)_projectItemHandleService.ResolveHandle(calibratedMeasuremntConfig.CalibrationHandles.First());
            // Nanopore zeta is computed for every calibration type other than SizeAndConcentration
            // and is null for that type; CalibrationServiceFactory requires it for SizeAndZeta.
            double? nanoporeZeta_mV     = calibratedMeasuremntConfig.CalibrationType != CalibrationType.SizeAndConcentration ? 
                                          NanporeZetaCalculator.CalculateNanoporeZeta_mV(calibratedMeasuremntConfig, firstRecording.DeviceType) : 
                                          (double?)null;
            
            var config = new MeasurementConfig(
                calibratedMeasuremntConfig.CalibrationHandles,
                RecordingType.Calibration,
                calibratedMeasuremntConfig.CalibrationType,
                "Calibrant",
                firstRecording.ElectrolyteType,
                firstRecording.ElectrolyteName,
                firstRecording.DilutionFactor,
                firstRecording.NanoporeId,
                firstRecording.DeviceType,
                firstRecording.SampleFrequency_Hz,
                firstRecording.RecordingStretch,
                firstRecording.CalibrationRawConcentration_pPerMl,
                nanoporeZeta_mV,
                calibratedMeasuremntConfig.CalibrationParticleZetaMean_mV    
            );

            return config;
        }

        /// <summary>
        /// Returns the first stored calibration measurement with the same calibration type and zeta
        /// values over exactly the same recording ids, or null when none matches.
        /// </summary>
        public Measurement? FindExistingCalibrationMeasurement(MeasurementConfig calibrationMeasurementConfig)
        {
            using var db = _projectContext.CreateUnitOfWork();

            foreach (var existingMeasurement in db.MeasurementRepository.GetAllCalibrationMeasurements())
            {
                // The && short-circuits, so recordings are loaded only for measurements whose
                // calibration settings already match; both lookups share the one unit of work
                // opened above.
                if (CalibrationMeasurementMatch.CalibratedTheSameWay(existingMeasurement, calibrationMeasurementConfig) &&
                    CalibrationMeasurementMatch.OverTheSameRecordings(db.RecordingRepository.GetAllFromMeasurement(existingMeasurement).Select(recording => recording.Id), calibrationMeasurementConfig))
                {
                    return existingMeasurement;
                }
            }
            return null;
        }

        /// <summary>
        /// Validates again, builds the calibrated config, and hands creation to the factory;
        /// calibrationMeasurement may be null and is passed on unchanged.
        /// </summary>
        public CalibratedMeasurement CreateCalibratedMeasurement(IUserDefinedCalibrationConfig config, Measurement sampleMeasurement, Measurement? calibrationMeasurement)
        {
            if (!CheckConfigValidity(config))
                throw new ArgumentException("The provided calibrated measurement configuration is not valid.");

            var calibratedMeasurementConfig = _createCalibratedMeasurementConfig(config, sampleMeasurement, calibrationMeasurement);

            return _calibratedMeasurementFactory.CreateCalibratedMeasurement(calibratedMeasurementConfig);
        }
    }
}
