/*
 * Builds summary records for three kinds of project items (recordings, calibrated measurements and
 * measurement subsets) by running repository statistics queries in parallel and then assembling
 * their results. Each Visit overload picks a fixed list of task names. The matching private
 * _tasksFor… method maps those names to factories, each of which starts a Task.Run with its own
 * unit of work from the shared project context, and _startTasks launches only the requested names.
 * Visit then blocks on each result by name through _getTaskResult and combines it with properties
 * read straight from the item. The task-name lists, the factory keys and the names read in Visit
 * must agree exactly, and zeta results exist only when the calibration type is SizeAndZeta.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Helpers.Entitites.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace WellaRia.Services.ProjectItem
{
    /// <summary>
    /// Visitor that turns a project item into its summary. It holds no state besides the project
    /// context, so each Visit call creates and waits on a task set of its own.
    /// </summary>
    public class CreateSummaryOperation : IProjectItemSummaryVisitor
    {
        /// <summary>
        /// Task names started for every recording summary. Each must be a key registered in
        /// _tasksForRecordingStats, otherwise _startTasks throws KeyNotFoundException when it looks
        /// up the factory.
        /// </summary>
        private static readonly string[] _recordingTasks = new string[]
        {
            "MeanRMSNoise",
            "BlockadeFrequency",
            "BlockadeCount",
            "MeanBlockadeMagnitude",
            "BlockadeMagnitudeStandardDeviation",
            "BlockadeMagnitudeMode",
            "MeanBlockadeDuration",
            "BlockadeDurationStandardDeviation",
            "BlockadeDurationMode",
            "BlockadeFwhmMean",
            "BlockadeFwhmStandardDeviation",
            "BlockadeFwhmMode",
            "ParentMeasurement"
        };

        /// <summary>
        /// Task names for a calibrated measurement summary, without the zeta names, which
        /// _withZetaTasks appends for SizeAndZeta. The mean diameter is registered here as
        /// "ParticleDiameterMean", the key that Visit(CalibratedMeasurement) reads.
        /// </summary>
        private static readonly string[] _calibratedMeasurementTasks = new string[]
        {
            "SampleMeasurement",
            "CalibrationMeasurement",
            "SampleRecordings",
            "CalibrationRecordings",
            "MeasuredConcentration",
            "ParticleCount",
            "ParticleDiameterMean",
            "ParticleDiameterStandardDeviation",
            "ParticleDiameterMin",
            "ParticleDiameterMax",
            "ParticleDiameterMode",
            "ParticleDiameterPercentiles",
        };

        /// <summary>
        /// Same set as for calibrated measurements, except that the mean diameter key is
        /// "MeanParticleDiameter". That key matches the factory in _tasksForMeasurementSubsetStats
        /// and the read in Visit(MeasurementSubset), so renaming one side alone makes the lookup
        /// throw.
        /// </summary>
        private static readonly string[] _measurementSubsetTasks = new string[]
        {
            "SampleMeasurement",
            "CalibrationMeasurement",
            "SampleRecordings",
            "CalibrationRecordings",
            "MeasuredConcentration",
            "ParticleCount",
            "MeanParticleDiameter",
            "ParticleDiameterStandardDeviation",
            "ParticleDiameterMin",
            "ParticleDiameterMax",
            "ParticleDiameterMode",
            "ParticleDiameterPercentiles",
        };

        /// <summary>
        /// Zeta statistics appended only for SizeAndZeta calibrations. The Visit methods read these
        /// three results under the same calibration-type check, so no read targets a task that was
        /// never started.
        /// </summary>
        private static readonly string[] _zetaTasks = new string[]
        {
            "ParticleZetaMean",
            "ParticleZetaStandardDeviation",
            "ParticleZetaPercentiles"
        };

        /// <summary>
        /// Project context passed to the constructor. Every query factory calls its
        /// CreateUnitOfWork, so each concurrent task opens and disposes its own unit of work
        /// instead of sharing one.
        /// </summary>
        private IProjectContext ch;
        /// <summary>
        /// Only stores the context; no unit of work is opened until a factory's task runs.
        /// </summary>
        public CreateSummaryOperation(IProjectContext projectContext)
        {
            this.ch = projectContext;
        }

        /// <summary>
        /// Returns the base list unchanged for any calibration type other than SizeAndZeta. For
        /// SizeAndZeta it appends the three zeta names lazily through Concat, so 12 base names
        /// become 15.
        /// </summary>
        private static IEnumerable<string> _withZetaTasks(CalibrationType calibrationType, IEnumerable<string> tasks) => calibrationType switch
        {
          CalibrationType.SizeAndZeta => tasks.Concat(_zetaTasks),
          _ => tasks
        };

        /// <summary>
        /// Invokes the matching factory for each requested name at once. Because every factory
        /// wraps Task.Run, all queries run concurrently on the thread pool before any result is
        /// read. An unknown name throws KeyNotFoundException, and a repeated name makes
        /// ToDictionary throw ArgumentException. Tasks already started when that happens are not
        /// cancelled.
        /// </summary>
        private static Dictionary<string, Task> _startTasks(Dictionary<string, Func<Task>> taskFactories, IEnumerable<string> requestedTasks) => requestedTasks.ToDictionary(taskName => taskName, taskName => taskFactories[taskName]());

        /// <summary>
        /// Blocks until the named task finishes and returns its value. T must be the exact result
        /// type the factory used: "BlockadeCount" is a Task&lt;int&gt; and must be read as int, not
        /// double, or the cast throws InvalidCastException. A failed query surfaces here as an
        /// AggregateException from Result, and a name that was never started throws
        /// KeyNotFoundException.
        /// </summary>
        private T _getTaskResult<T>(Dictionary<string, Task> tasks, string key) => ((Task<T>)tasks[key]).Result;

        /// <summary>
        /// Joins the names of the measurements that use a recording with ",\n", so ["A", "B"] gives
        /// "A,\nB". An empty sequence gives null rather than an empty string.
        /// </summary>
        private static string _joinParentMeasurementNames(IEnumerable<string> parentMeasurementNames)
        {
            List<string> list = parentMeasurementNames.ToList();
            return list.Count <= 0 ? (string)null : string.Join(",\n", list);
        }

        /// <summary>
        /// Loads the calibrated measurement that owns a subset by its CalibratedMeasurementId, in a
        /// short-lived unit of work that is disposed before the entity is returned.
        /// </summary>
        private CalibratedMeasurement _getCalibratedMeasurement(MeasurementSubset measurementSubset)
        {
          using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            return unitOfWork.CalibratedMeasurementRepository.Get((object) measurementSubset.CalibratedMeasurementId);
        }

        /// <summary>
        /// Registers one factory per recording statistic, all closing over the same recording, then
        /// starts only the requested ones. Building the dictionary starts nothing; only _startTasks
        /// invokes the factories.
        /// </summary>
        private Dictionary<string, Task> _tasksForRecordingStats(
          Recording recording,
          IEnumerable<string> requestedTasks)
        {
          Dictionary<string, Func<Task>> dictionary1 = new Dictionary<string, Func<Task>>();
          // Finds the measurements that use this recording by passing a one-element filter and
          // picking the recording's Id out of the returned map. A recording absent from the map
          // yields an empty array, which _joinParentMeasurementNames later turns into null.
          dictionary1["ParentMeasurement"] = (Func<Task>) (() => Task.Run<IEnumerable<string>>((Func<IEnumerable<string>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            {
              Recording[] modelFilter = new Recording[] { recording };
              IReadOnlyList<string> usedInNames;
              return !unitOfWork.MeasurementRepository.GetUsedInNames(modelFilter).TryGetValue(recording.Id, out usedInNames) ? (IEnumerable<string>) Array.Empty<string>() : (IEnumerable<string>) usedInNames;
            }
          })));
          Dictionary<string, Func<Task>> dictionary2 = dictionary1;
          dictionary2["MeanBlockadeMagnitude"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeMagnitudeMeanFromRecording(recording);
          })));
          dictionary2["BlockadeMagnitudeStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeMagnitudeSdFromRecording(recording);
          })));
          dictionary2["MeanBlockadeDuration"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeDurationMsMeanFromRecording(recording);
          })));
          dictionary2["MeanRMSNoise"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetMeanRMSNoiseAccrossBlockadesInRecording(recording);
          })));
          dictionary2["BlockadeDurationStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeDurationMsSdFromRecording(recording);
          })));
          // The repository frequency is multiplied by 60 before being returned, and Visit stores
          // it as averageBlockadeFrequency_perMin. A repository value of 0.5 becomes 30.
          dictionary2["BlockadeFrequency"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeFreqFromRecording(recording) * 60.0;
          })));
          // The result type is int rather than double, so Visit must read it with
          // _getTaskResult<int>.
          dictionary2["BlockadeCount"] = (Func<Task>) (() => Task.Run<int>((Func<int>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeCountFromRecording(recording);
          })));
          // Mode statistics return a ContinuousModeInterval rather than a number and are handed to
          // the summary constructor unchanged.
          dictionary2["BlockadeMagnitudeMode"] = (Func<Task>) (() => Task.Run<ContinuousModeInterval>((Func<ContinuousModeInterval>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeMagnitudeModeNAFromRecording(recording);
          })));
          dictionary2["BlockadeDurationMode"] = (Func<Task>) (() => Task.Run<ContinuousModeInterval>((Func<ContinuousModeInterval>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeDurationMsModeFromRecording(recording);
          })));
          dictionary2["BlockadeFwhmMean"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetMeanFwhmFromRecording(recording);
          })));
          dictionary2["BlockadeFwhmStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetStandardDeviationFwhmFromRecording(recording);
          })));
          dictionary2["BlockadeFwhmMode"] = (Func<Task>) (() => Task.Run<ContinuousModeInterval>((Func<ContinuousModeInterval>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.BlockadeRepository.GetBlockadeFwhmModeFromRecording(recording);
          })));
          // Only the names in requestedTasks are started; the remaining factories are discarded
          // without running.
          return WellaRia.Services.ProjectItem.CreateSummaryOperation._startTasks(dictionary2, requestedTasks);
        }

        /// <summary>
        /// Same pattern for a calibrated measurement, with every factory opening its own unit of
        /// work. The zeta factories run only when _withZetaTasks has added their names.
        /// </summary>
        private Dictionary<string, Task> _tasksForCalibratedMeasurementStats(
          CalibratedMeasurement calibratedMeasurement,
          IEnumerable<string> requestedTasks)
        {
          Dictionary<string, Func<Task>> dictionary1 = new Dictionary<string, Func<Task>>();
          // The recording tasks fetch the sample or calibration measurement again inside their own
          // unit of work instead of reusing the "SampleMeasurement" task. All tasks start
          // together, so none can wait on another's result.
          dictionary1["SampleRecordings"] = (Func<Task>) (() => Task.Run<IEnumerable<Recording>>((Func<IEnumerable<Recording>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            {
              Measurement fromCalibratedMeasurement = unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
              return unitOfWork.RecordingRepository.GetAllFromMeasurement(fromCalibratedMeasurement);
            }
          })));
          Dictionary<string, Func<Task>> dictionary2 = dictionary1;
          dictionary2["CalibrationRecordings"] = (Func<Task>) (() => Task.Run<IEnumerable<Recording>>((Func<IEnumerable<Recording>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            {
              Measurement fromCalibratedMeasurement = unitOfWork.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
              return unitOfWork.RecordingRepository.GetAllFromMeasurement(fromCalibratedMeasurement);
            }
          })));
          dictionary2["SampleMeasurement"] = (Func<Task>) (() => Task.Run<Measurement>((Func<Measurement>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["CalibrationMeasurement"] = (Func<Task>) (() => Task.Run<Measurement>((Func<Measurement>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
          })));
          // This is the unscaled concentration; for SizeAndConcentration, Visit multiplies it by
          // the sample measurement's dilution factor to get the calibration figure.
          dictionary2["MeasuredConcentration"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleConcentrationFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleCount"] = (Func<Task>) (() => Task.Run<int>((Func<int>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleDiameterMean"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMeanParticleDiameterFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleDiameterMin"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMinParticleDiameterFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleDiameterMax"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMaxParticleDiameterFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleDiameterStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleDiameterSdFromCalibratedMeasurement(calibratedMeasurement);
          })));
          // The second argument, 5.0, is passed through to the repository mode query; subsets pass
          // the same value.
          dictionary2["ParticleDiameterMode"] = (Func<Task>) (() => Task.Run<ContinuousModeInterval>((Func<ContinuousModeInterval>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleDiameterNMModeFromCalibratedMeasurement(calibratedMeasurement, 5.0);
          })));
          // The returned percentiles are later indexed at 0, 1 and 2 and read as first quartile,
          // median and third quartile, so the query must yield at least three values.
          dictionary2["ParticleDiameterPercentiles"] = (Func<Task>) (() => Task.Run<IEnumerable<double>>((Func<IEnumerable<double>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleSizePercentilesFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleZetaMean"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaMeanFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleZetaStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaStandardDeviationFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["ParticleZetaPercentiles"] = (Func<Task>) (() => Task.Run<IEnumerable<double>>((Func<IEnumerable<double>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaPercentilesFromCalibratedMeasurement(calibratedMeasurement);
          })));
          return WellaRia.Services.ProjectItem.CreateSummaryOperation._startTasks(dictionary2, requestedTasks);
        }

        /// <summary>
        /// Particle statistics come from the subset itself, but the sample and calibration
        /// measurements and their recordings come from the owning calibrated measurement. That is
        /// why the factories capture both entities.
        /// </summary>
        private Dictionary<string, Task> _tasksForMeasurementSubsetStats(
          MeasurementSubset measurementSubset,
          CalibratedMeasurement calibratedMeasurement,
          IEnumerable<string> requestedTasks)
        {
          Dictionary<string, Func<Task>> dictionary1 = new Dictionary<string, Func<Task>>();
          dictionary1["MeasuredConcentration"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleConcentrationFromMeasurementSubset(measurementSubset);
          })));
          Dictionary<string, Func<Task>> dictionary2 = dictionary1;
          dictionary2["ParticleCount"] = (Func<Task>) (() => Task.Run<int>((Func<int>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleCountFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleDiameterPercentiles"] = (Func<Task>) (() => Task.Run<IEnumerable<double>>((Func<IEnumerable<double>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleSizePercentilesFromMeasurementSubset(measurementSubset);
          })));
          // The key "MeanParticleDiameter" must match _measurementSubsetTasks and the read in
          // Visit(MeasurementSubset); the calibrated measurement counterpart is named
          // "ParticleDiameterMean".
          dictionary2["MeanParticleDiameter"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMeanParticleDiameterFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleDiameterMin"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMinParticleDiameterFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleDiameterMax"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetMaxParticleDiameterFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleDiameterStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleDiameterSdFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleDiameterMode"] = (Func<Task>) (() => Task.Run<ContinuousModeInterval>((Func<ContinuousModeInterval>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleDiameterNMModeFromMeasurementSubset(measurementSubset, 5.0);
          })));
          // Measurement and recording lookups use calibratedMeasurement, not the subset, so a
          // subset reports the same measurements and recording names as its parent.
          dictionary2["SampleMeasurement"] = (Func<Task>) (() => Task.Run<Measurement>((Func<Measurement>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["CalibrationMeasurement"] = (Func<Task>) (() => Task.Run<Measurement>((Func<Measurement>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
          })));
          dictionary2["SampleRecordings"] = (Func<Task>) (() => Task.Run<IEnumerable<Recording>>((Func<IEnumerable<Recording>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            {
              Measurement fromCalibratedMeasurement = unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
              return unitOfWork.RecordingRepository.GetAllFromMeasurement(fromCalibratedMeasurement);
            }
          })));
          dictionary2["CalibrationRecordings"] = (Func<Task>) (() => Task.Run<IEnumerable<Recording>>((Func<IEnumerable<Recording>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
            {
              Measurement fromCalibratedMeasurement = unitOfWork.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
              return unitOfWork.RecordingRepository.GetAllFromMeasurement(fromCalibratedMeasurement);
            }
          })));
          // Zeta queries on the subset; these are started only when the parent's calibration type
          // is SizeAndZeta.
          dictionary2["ParticleZetaMean"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaMeanFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleZetaStandardDeviation"] = (Func<Task>) (() => Task.Run<double>((Func<double>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaStandardDeviationFromMeasurementSubset(measurementSubset);
          })));
          dictionary2["ParticleZetaPercentiles"] = (Func<Task>) (() => Task.Run<IEnumerable<double>>((Func<IEnumerable<double>>) (() =>
          {
            using (IUnitOfWork unitOfWork = this.ch.CreateUnitOfWork())
              return unitOfWork.ParticleRepository.GetParticleZetaPercentilesFromMeasurementSubset(measurementSubset);
          })));
          // For parents that are not SizeAndZeta, the three zeta factories are never invoked.
          return WellaRia.Services.ProjectItem.CreateSummaryOperation._startTasks(dictionary2, requestedTasks);
        }

        /// <summary>
        /// Builds a recording summary. It starts every recording task, reads several values
        /// directly from the recording, then waits on the task results while passing them to the
        /// RecordingSummary constructor in its positional order.
        /// </summary>
        public RecordingSummary Visit(Recording recording)
        {
            // All thirteen recording queries start here before any result is read, so waiting on
            // one does not hold back the others.
            Dictionary<string, Task> tasks = this._tasksForRecordingStats(recording, (IEnumerable<string>)WellaRia.Services.ProjectItem.CreateSummaryOperation._recordingTasks);
            string setName = recording.SampleName;
            double? runTime_Seconds = recording.RecordingDuration_Seconds;
            // First blocking read. The calling thread waits here until the frequency query ends,
            // while the other started queries keep running.
            double averageBlockadeFrequency_perMin = this._getTaskResult<double>(tasks, "BlockadeFrequency");
            int blockadeCount = this._getTaskResult<int>(tasks, "BlockadeCount");
            double? calibration_concentration_ePerMl;
             // Calibration concentration and particle diameter are filled only for calibration
             // recordings. Any other RecordingType leaves both null, so the summary carries no
             // calibration values.
             if (recording.RecordingType != RecordingType.Calibration) {
              calibration_concentration_ePerMl = new double?();
             }else  {
             calibration_concentration_ePerMl = new double?(recording.CalibrationRawConcentration_pPerMl); 
            }
            double? calibration_particleDiameter_nm;
            if (recording.RecordingType != RecordingType.Calibration)
            {
              calibration_particleDiameter_nm = new double?();
            }else{
                calibration_particleDiameter_nm = new double?(recording.CalibrationParticleDiameter_nm);
            }

            // Null when the recording has no filter; otherwise each user-defined clause is
            // described and the descriptions are joined with ",\n". A filter with no clauses
            // therefore yields an empty string, not null.
            string filter = recording.Filter == null ? (string)null : string.Join(",\n", recording.Filter.UserDefinedClauses.Select<IUserDefinedClause, string>((Func<IUserDefinedClause, string>)(f => UserDefinedClauseHelper.GetDescription(f))));
            string pMeasurementNames = WellaRia.Services.ProjectItem.CreateSummaryOperation._joinParentMeasurementNames(this._getTaskResult<IEnumerable<string>>(tasks, "ParentMeasurement"));
            // Arguments are positional and many share the type double, so swapping two of them
            // still compiles. SampleFrequency_Hz / 1000U is unsigned integer division and
            // truncates: 44100 Hz gives 44, not 44.1.
            RecordingSummary recSummary = new RecordingSummary(setName, runTime_Seconds, averageBlockadeFrequency_perMin, blockadeCount, calibration_concentration_ePerMl, calibration_particleDiameter_nm, recording.AverageSignal_nA, this._getTaskResult<double>(tasks, "MeanRMSNoise"), this._getTaskResult<double>(tasks, "MeanBlockadeMagnitude"), this._getTaskResult<double>(tasks, "BlockadeMagnitudeStandardDeviation"), this._getTaskResult<ContinuousModeInterval>(tasks, "BlockadeMagnitudeMode"), this._getTaskResult<double>(tasks, "MeanBlockadeDuration"), this._getTaskResult<double>(tasks, "BlockadeDurationStandardDeviation"), this._getTaskResult<ContinuousModeInterval>(tasks, "BlockadeDurationMode"), this._getTaskResult<double>(tasks, "BlockadeFwhmMean"), this._getTaskResult<double>(tasks, "BlockadeFwhmStandardDeviation"), this._getTaskResult<ContinuousModeInterval>(tasks, "BlockadeFwhmMode"), recording.GetDisplayBias_mV(), recording.GetDisplayPressure_Pa(), recording.ElectrolyteType, recording.ElectrolyteName, recording.DilutionFactor, recording.RecordingTimestamp, recording.NanoporeId, recording.SampleFrequency_Hz / 1000U, filter, pMeasurementNames);
           
            return recSummary;
        }

        /// <summary>
        /// Builds a calibrated measurement summary. Concentration fields are filled only for
        /// SizeAndConcentration and zeta fields only for SizeAndZeta, staying null otherwise.
        /// Diameter statistics and recording names are filled for every calibration type.
        /// </summary>
        public CalibratedMeasurementSummary Visit(CalibratedMeasurement calibratedMeasurement)
        {
           
            // The started set is the twelve base names, plus the three zeta names for SizeAndZeta.
            Dictionary<string, Task> tasks = this._tasksForCalibratedMeasurementStats(calibratedMeasurement, WellaRia.Services.ProjectItem.CreateSummaryOperation._withZetaTasks(calibratedMeasurement.CalibrationType, (IEnumerable<string>)WellaRia.Services.ProjectItem.CreateSummaryOperation._calibratedMeasurementTasks));
            Measurement sampleMeasurement = this._getTaskResult<Measurement>(tasks, "SampleMeasurement");
            double concentration_measured = this._getTaskResult<double>(tasks, "MeasuredConcentration");
            // Zeta percentiles are read only for SizeAndZeta. Otherwise an empty list takes their
            // place, and every later index into it sits behind the same check.
            List<double> list1 = calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta ? new List<double>() : this._getTaskResult<IEnumerable<double>>(tasks, "ParticleZetaPercentiles").ToList<double>();
            Measurement calibrationMeasurement = this._getTaskResult<Measurement>(tasks, "CalibrationMeasurement");
            // Diameter percentiles are read for every calibration type and indexed 0 to 2 below;
            // fewer than three values throws ArgumentOutOfRangeException.
            List<double> list2 = this._getTaskResult<IEnumerable<double>>(tasks, "ParticleDiameterPercentiles").ToList<double>();
            string measurementSetName = calibratedMeasurement.Name;
            string measurementSetNameType = "Calibrated Measurement";
            CalibrationType calibrationType = calibratedMeasurement.CalibrationType;
            double? calibration_concentration_measured;
            // For SizeAndConcentration, the calibration figure is the measured concentration
            // scaled by the sample measurement's dilution factor, and the sample figure is the
            // unscaled value. With 2e8 measured and a dilution factor of 10, these are 2e9 and
            // 2e8; for other types both stay null.
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration) {
              calibration_concentration_measured = new double?();
            }else  {
              calibration_concentration_measured = new double?(concentration_measured * sampleMeasurement.DilutionFactor);
            }
            double? sample_concentration_measured;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration) {
              sample_concentration_measured = new double?();
            }else {
              sample_concentration_measured = new double?(concentration_measured);
            }
            double? sampleZetaMean_mV;
            // Zeta mean and standard deviation are read only for SizeAndZeta, because only then do
            // their tasks exist; reading them otherwise would throw KeyNotFoundException.
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
              sampleZetaMean_mV = new double?();
            }else {
              sampleZetaMean_mV = new double?(this._getTaskResult<double>(tasks, "ParticleZetaMean"));
            }
            double? sampleZetaStd_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
               sampleZetaStd_mV = new double?();
            }else {
               sampleZetaStd_mV = new double?(this._getTaskResult<double>(tasks, "ParticleZetaStandardDeviation"));
            }
            double? sampleZeta_1stqt_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
             sampleZeta_1stqt_mV = new double?();
            }else {
              // Zeta percentile positions 0, 1 and 2 become the first quartile, median and third
              // quartile.
              sampleZeta_1stqt_mV = new double?(list1[0]);
            }
            double? sampleZeta_median_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
              sampleZeta_median_mV = new double?();
              
            }else {
               sampleZeta_median_mV = new double?(list1[1]);
            }
            double? sampleZeta_3rdqt_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
              sampleZeta_3rdqt_mV = new double?();
            }else{
              sampleZeta_3rdqt_mV = new double?(list1[2]);

            }
            // The device type and the following zeta fields are copied from calibrationMeasurement
            // properties only for SizeAndZeta and are null for other calibration types.
            string calibrationDeviceType;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              calibrationDeviceType = (string) null;
            }else{
              calibrationDeviceType = calibrationMeasurement.DeviceType;
            }
            double? calibration_nanoporeZeta_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
              calibration_nanoporeZeta_mV = new double?() ;
            }
            else{
              calibration_nanoporeZeta_mV = calibrationMeasurement.NanoporeZeta_mV;
            }
            double? sample_nanoporeZeta_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sample_nanoporeZeta_mV = new double?();
            }else{
              sample_nanoporeZeta_mV = calibrationMeasurement.NanoporeZeta_mV;
            }
            double? calibrationParticle_zetaMean_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              calibrationParticle_zetaMean_mV = new double?();
            }else{
              calibrationParticle_zetaMean_mV = calibrationMeasurement.CalibrationParticleZetaMean_mV;
            }
            // Particle count comes from an int task and must be read as int.
            int particleCount = this._getTaskResult<int>(tasks, "ParticleCount");
            double particleDiameterMean_nm = this._getTaskResult<double>(tasks, "ParticleDiameterMean");
            double particleDiameterStd_nm = this._getTaskResult<double>(tasks, "ParticleDiameterStandardDeviation");
            // Quartiles are taken from positions 0, 1 and 2 of the diameter percentile list.
            double particleDiameter_1stqt_nm = list2[0];
            double particleDiameter_median_nm = list2[1];
            double particleDiameter_3rdqt_nm = list2[2];
            // Ratio of the third to the first quartile: Q1 = 80 and Q3 = 120 give 1.5. Under
            // double division, a first quartile of 0 gives infinity or NaN rather than an
            // exception.
            double particleDiameter_IQR_nm = list2[2] / list2[0];
            // Distance between the quartiles divided by the median: (120 - 80) / 100 = 0.4. A zero
            // median likewise gives infinity or NaN instead of throwing.
            double particleDiameter_IQR_norm_nm = (list2[2] - list2[0]) / list2[1];
            double particleDiameterMin_nm = this._getTaskResult<double>(tasks, "ParticleDiameterMin");

            double particleDiameterMax_nm = this._getTaskResult<double>(tasks, "ParticleDiameterMax");
            ContinuousModeInterval particleDiameterNMMode_nm = this._getTaskResult<ContinuousModeInterval>(tasks, "ParticleDiameterMode");
            
            // Recording names are joined with ",\n". Unlike the parent-measurement names, an empty
            // recording list yields an empty string, not null.
            string sampleRecordingNames = string.Join(",\n", this._getTaskResult<IEnumerable<Recording>>(tasks, "SampleRecordings").Select<Recording, string>((Func<Recording, string>) (rec => rec.SampleName)));
            string calibrationRecordingNames = string.Join(",\n", this._getTaskResult<IEnumerable<Recording>>(tasks, "CalibrationRecordings").Select<Recording, string>((Func<Recording, string>) (rec => rec.SampleName)));
            // Follows the same filter rule as recordings: null without a filter, and an empty
            // string for a filter with no clauses.
            string calibrationFilter = calibratedMeasurement.Filter == null ? (string) null : string.Join(",\n", calibratedMeasurement.Filter.UserDefinedClauses.Select<IUserDefinedClause, string>((Func<IUserDefinedClause, string>) (f => UserDefinedClauseHelper.GetDescription(f))));
            // The last argument, the subset filter, is null because a calibrated measurement has
            // no subset clauses of its own.
            CalibratedMeasurementSummary measurementSummary = new CalibratedMeasurementSummary(measurementSetName, measurementSetNameType, calibrationType, calibration_concentration_measured, sample_concentration_measured, sampleZetaMean_mV, sampleZetaStd_mV, sampleZeta_1stqt_mV, sampleZeta_median_mV, sampleZeta_3rdqt_mV, calibrationDeviceType, calibration_nanoporeZeta_mV, sample_nanoporeZeta_mV, calibrationParticle_zetaMean_mV, particleCount, particleDiameterMean_nm, particleDiameterStd_nm, particleDiameter_1stqt_nm, particleDiameter_median_nm, particleDiameter_3rdqt_nm, particleDiameter_IQR_nm, particleDiameter_IQR_norm_nm, particleDiameterMin_nm, particleDiameterMax_nm, particleDiameterNMMode_nm, sampleRecordingNames, calibrationRecordingNames, calibrationFilter, null);
            
            return measurementSummary;
        }

        /// <summary>
        /// Builds a summary for a subset in the same shape as a calibrated measurement summary.
        /// Particle statistics are computed on the subset, while calibration type, dilution factor,
        /// measurements, recordings and calibration filter come from the parent calibrated
        /// measurement.
        /// </summary>
        public CalibratedMeasurementSummary Visit(MeasurementSubset measurementSubset)
        {
           
            // The parent must be loaded first: its CalibrationType selects the task set, and the
            // measurement factories close over it.
            CalibratedMeasurement calibratedMeasurement = this._getCalibratedMeasurement(measurementSubset);
            // Uses _measurementSubsetTasks, whose mean diameter key differs from the one in the
            // calibrated measurement list.
            Dictionary<string, Task> tasks = this._tasksForMeasurementSubsetStats(measurementSubset, calibratedMeasurement, WellaRia.Services.ProjectItem.CreateSummaryOperation._withZetaTasks(calibratedMeasurement.CalibrationType, (IEnumerable<string>) WellaRia.Services.ProjectItem.CreateSummaryOperation._measurementSubsetTasks));
            Measurement sampleMeasurement = this._getTaskResult<Measurement>(tasks, "SampleMeasurement");
            Measurement calibrationMeasurement = this._getTaskResult<Measurement>(tasks, "CalibrationMeasurement");
            // Zeta percentiles are read only for SizeAndZeta parents; otherwise an empty list
            // takes their place, and every index into it sits behind the same check.
            List<double> list1 = calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta ? new List<double>() : this._getTaskResult<IEnumerable<double>>(tasks, "ParticleZetaPercentiles").ToList<double>();
            List<double> list2 = this._getTaskResult<IEnumerable<double>>(tasks, "ParticleDiameterPercentiles").ToList<double>();
            double concentration_measured = this._getTaskResult<double>(tasks, "MeasuredConcentration");
            string measurementSetName = measurementSubset.MeasurementSubsetName;
            string measurementSetNameType = "Subset";
            CalibrationType calibrationType = calibratedMeasurement.CalibrationType;
            double? calibration_concentration_measured;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration){
              calibration_concentration_measured = new double?();
            }else{
              // Same scaling as for calibrated measurements: the subset's concentration times the
              // sample measurement's dilution factor, and null unless SizeAndConcentration.
              calibration_concentration_measured = new double?(sampleMeasurement.DilutionFactor * concentration_measured);
            }
            double? sample_concentration_measured;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration){
              sample_concentration_measured = new double?();
            }else{
              sample_concentration_measured = new double?(concentration_measured);
            }
            double? sampleZetaMean_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sampleZetaMean_mV = new double?();
              
            }else{
              sampleZetaMean_mV = new double?(this._getTaskResult<double>(tasks, "ParticleZetaMean"));
              
            }
            double? sampleZetaStd_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sampleZetaStd_mV = new double?();
            }else{
              sampleZetaStd_mV = new double?(this._getTaskResult<double>(tasks, "ParticleZetaStandardDeviation"));
            }
            double? sampleZeta_1stqt_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sampleZeta_1stqt_mV = new double?();
            }else{
              sampleZeta_1stqt_mV = new double?(list1[0]);
            }
            double? sampleZeta_median_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta) {
              sampleZeta_median_mV = new double?();
            } else {
              sampleZeta_median_mV = new double?(list1[1]);
            }
           double? sampleZeta_3rdqt_mV;

            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sampleZeta_3rdqt_mV = new double?();
            }else{
              sampleZeta_3rdqt_mV = new double?(list1[2]);
            }
            string calibrationDeviceType;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              calibrationDeviceType = (string) null;
            }else{
              calibrationDeviceType = calibrationMeasurement.DeviceType;
            }
            double? calibration_nanoporeZeta_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              calibration_nanoporeZeta_mV = new double?();
            }else{
              calibration_nanoporeZeta_mV = calibrationMeasurement.NanoporeZeta_mV;
            }
            double? sample_nanoporeZeta_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              sample_nanoporeZeta_mV = new double?();
            }else{
              sample_nanoporeZeta_mV = calibrationMeasurement.NanoporeZeta_mV;
            }
            double? calibrationParticle_zetaMean_mV;
            if (calibratedMeasurement.CalibrationType != CalibrationType.SizeAndZeta){
              calibrationParticle_zetaMean_mV = new double?();
              
            }else{
              calibrationParticle_zetaMean_mV = calibrationMeasurement.CalibrationParticleZetaMean_mV;
              
            }
            int particleCount = this._getTaskResult<int>(tasks, "ParticleCount");
            // Reads "MeanParticleDiameter", the subset's key; "ParticleDiameterMean" is never
            // started here and would throw KeyNotFoundException.
            double particleDiameterMean_nm = this._getTaskResult<double>(tasks, "MeanParticleDiameter");
            double particleDiameterStd_nm = this._getTaskResult<double>(tasks, "ParticleDiameterStandardDeviation");
            double particleDiameter_1stqt_nm = list2[0];
            double particleDiameter_median_nm = list2[1];
            double particleDiameter_3rdqt_nm = list2[2];
            // Same quartile ratio and normalised spread as in Visit(CalibratedMeasurement),
            // computed from the subset's own percentiles.
            double particleDiameter_IQR_nm = list2[2] / list2[0];
            double particleDiameter_IQR_norm_nm = (list2[2] - list2[0]) / list2[1];
            double particleDiameterMin_nm = this._getTaskResult<double>(tasks, "ParticleDiameterMin");
            double particleDiameterMax_nm = this._getTaskResult<double>(tasks, "ParticleDiameterMax");
            ContinuousModeInterval particleDiameterNMMode_nm = this._getTaskResult<ContinuousModeInterval>(tasks, "ParticleDiameterMode");
            // Recording names come from the parent's sample and calibration measurements, so
            // subsets of one parent list the same recordings.
            string sampleRecordingNames = string.Join(",\n", this._getTaskResult<IEnumerable<Recording>>(tasks, "SampleRecordings").Select<Recording, string>((Func<Recording, string>) (rec => rec.SampleName)));
            string calibrationRecordingNames = string.Join(",\n", this._getTaskResult<IEnumerable<Recording>>(tasks, "CalibrationRecordings").Select<Recording, string>((Func<Recording, string>) (rec => rec.SampleName)));
            string calibrationFilter = calibratedMeasurement.Filter == null ? (string) null : string.Join(",\n", calibratedMeasurement.Filter.UserDefinedClauses.Select<IUserDefinedClause, string>((Func<IUserDefinedClause, string>) (f => UserDefinedClauseHelper.GetDescription(f))));
            // Null when the subset has no clauses (a Count of 0); otherwise the clause
            // descriptions are joined with ",\n". The calibration filter above comes from the
            // parent instead.
            string subsetFilter = measurementSubset.UserDefinedClauses.Count <= 0 ? (string) null : string.Join(",\n", (IEnumerable<string>) measurementSubset.UserDefinedClauses.Select<IUserDefinedClause, string>((Func<IUserDefinedClause, string>) (f => UserDefinedClauseHelper.GetDescription(f))));
            // The "Subset" label and the subset name set this summary apart from a parent's
            // "Calibrated Measurement" summary built by the same constructor.
            CalibratedMeasurementSummary measurementSummary = new CalibratedMeasurementSummary(measurementSetName, measurementSetNameType, calibrationType, calibration_concentration_measured, sample_concentration_measured, sampleZetaMean_mV, sampleZetaStd_mV, sampleZeta_1stqt_mV, sampleZeta_median_mV, sampleZeta_3rdqt_mV, calibrationDeviceType, calibration_nanoporeZeta_mV, sample_nanoporeZeta_mV, calibrationParticle_zetaMean_mV, particleCount, particleDiameterMean_nm, particleDiameterStd_nm, particleDiameter_1stqt_nm, particleDiameter_median_nm, particleDiameter_3rdqt_nm, particleDiameter_IQR_nm, particleDiameter_IQR_norm_nm, particleDiameterMin_nm, particleDiameterMax_nm, particleDiameterNMMode_nm, sampleRecordingNames, calibrationRecordingNames, calibrationFilter, subsetFilter);
            
            return measurementSummary;
        }
    }
    }
