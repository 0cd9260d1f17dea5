/*
 * Creates a calibrated measurement from a configuration the user picks. The user is prompted
 * first. A new sample measurement is created, and a calibration measurement is resolved from a
 * handle, reused from the project or created new. A calibrated measurement is then created from
 * both by id, and the sample's particles are calibrated in batches, each committed in its own unit
 * of work. Each item this action creates is added to a shared list before its commit, and any
 * failure passes that list to the roll-back. A loading dialog covers the work and an error dialog
 * reports failures.
 */
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Entities.Measurements;
using WellaRia.Services.Measurements;
using WellaRia.Services.Measurements.Calibration;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    /// CanExecute only checks that a project is open, and ExecuteAsync checks this again and throws
    /// if no project is open.
    /// </summary>
    public class CalibrateAction : IProjectAction
    {
        #region Private Members

        private readonly ILogger<CalibrateAction> _logger;
        private readonly IProjectContext _projectContext;
        private readonly ICalibratedMeasurementLifeCycleService _calibratedMeasurementLifeCycle;
        private readonly IUserDefineNewCalibratedMeasurementPrompt _calibrationPrompt;
        private readonly IMeasurementFactory _measurementFactory;
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IErrorDialogWindowService _errorDialog;
        private readonly IProjectItemOperationFactory _projectItemOperationFactory;
        private readonly ICalibrationServiceFactory _calibrationServiceFactory;
        private readonly IProjectItemGraphConfigFactory _graphConfigFactory;
        private readonly IProjectItemGraphConfigServiceFactory _graphConfigServiceFactory;
        /// <summary>
        /// The largest number of particles asked of the calibrator per batch, where each batch gets
        /// one unit of work and one commit; the constructor defaults it to 1000.
        /// </summary>
        private readonly int _calibrateBatchSize;

        #endregion

        #region Constructor

        public CalibrateAction(ILogger<CalibrateAction> logger, IProjectContext projectContext,
            ICalibratedMeasurementLifeCycleService calibratedMeasurementLifeCycle,
            IUserDefineNewCalibratedMeasurementPrompt calibrationPrompt,
            IMeasurementFactory measurementFactory, IProjectItemHandleService projectItemHandleService,
            ILoadingPromptDialogWindowService loadingPrompt, IErrorDialogWindowService errorDialog,
            IProjectItemOperationFactory projectItemOperationFactory,
            ICalibrationServiceFactory calibrationServiceFactory, IProjectItemGraphConfigFactory graphConfigFactory,
            IProjectItemGraphConfigServiceFactory graphConfigServiceFactory,
            int calibrateBatchSize = 1000)
        {
            _logger = logger;
            _projectContext = projectContext;
            _calibratedMeasurementLifeCycle = calibratedMeasurementLifeCycle;
            _calibrationPrompt = calibrationPrompt;
            _measurementFactory = measurementFactory;
            _projectItemHandleService = projectItemHandleService;
            _loadingPrompt = loadingPrompt;
            _errorDialog = errorDialog;
            _projectItemOperationFactory = projectItemOperationFactory;
            _calibrationServiceFactory = calibrationServiceFactory;
            _graphConfigFactory = graphConfigFactory;
            _graphConfigServiceFactory = graphConfigServiceFactory;
            _calibrateBatchSize = calibrateBatchSize;
        }

        #endregion

        /// <summary>
        /// Creates and commits a measurement from the config in its own unit of work, then adds a
        /// graph config for it through a graph config service created for this call and disposed
        /// when the method returns.
        /// </summary>
        private Measurement _createMeasurement(MeasurementConfig config, List<WellaRia.Entities.IProjectItem> createdProjectItems)
        {
            Measurement measurement;

            using (var uow = _projectContext.CreateUnitOfWork())
            {
                measurement = _measurementFactory.CreateMeasurement(uow, config);
                uow.MeasurementRepository.Add(measurement);
                // The measurement is added to the list before Commit, so a failed commit still
                // leaves it there, and the roll-back then skips it if the project does not hold
                // it.
                createdProjectItems.Add(measurement);
                uow.Commit();
            }

            // Runs only after the commit, so the measurement is saved before its graph config is
            // added; if this step throws, the measurement is already listed and the roll-back
            // deletes it.
            using var graphConfigService = _graphConfigServiceFactory.CreateGraphConfigService();
            ProjectItemGraphConfig measurementGraphConfig = _graphConfigFactory.Create(measurement);
            graphConfigService.AddNewGraphConfig(measurementGraphConfig);

            return measurement;
        }

        /// <summary>
        /// Deletes the given project item using its unit of work and project item operations,
        /// so that the dependencies of the item are cleaned up as well.
        /// </summary>
        /// <param name="projectItem">The project item to delete.</param>
        private void _deleteProjectItem(WellaRia.Entities.IProjectItem projectItem)
        {
            // Each delete gets a fresh unit of work that is committed right after the visitor
            // runs, so one item's delete is saved before the next is tried.
            using var uow = _projectContext.CreateUnitOfWork();
            IProjectItemOperationVisitor deleteOperation = _projectItemOperationFactory.CreateDeleteOperation(uow);
            projectItem.Accept(deleteOperation);
            uow.Commit();
        }

        /// <summary>
        /// Checks whether a project item still exists in the currently open project.
        /// </summary>
        /// <param name="projectItem">The project item to check.</param>
        /// <returns>Whether the project item still exists in the currently open project.</returns>
        private bool _exists(WellaRia.Entities.IProjectItem projectItem)
        {
            // Building a handle from the item and trying to resolve it tells whether the project
            // still holds the item; the resolved item itself is thrown away.
            ProjectItemHandle handle = _projectItemHandleService.CreateHandle(projectItem);
            return _projectItemHandleService.TryResolveHandle(handle, out _);
        }

        /// <summary>
        /// Rolls back a failed calibration by deleting the project items that were created as
        /// part of it, in the reverse order of their creation, so that the project is left
        /// unchanged.
        /// </summary>
        /// <param name="createdProjectItems">The project items created so far, in the order they
        /// were created.</param>
        private void _rollBack(List<WellaRia.Entities.IProjectItem> createdProjectItems)
        {
            try
            {
                // Walking the list backwards deletes later items before earlier ones; for example,
                // a list of sample, calibration and calibrated is deleted as calibrated,
                // calibration, sample.
                foreach (WellaRia.Entities.IProjectItem projectItem in createdProjectItems.AsEnumerable().Reverse())
                {
                    // An item that no longer exists has nothing to clean up.
                    if (!_exists(projectItem))
                    {
                        continue;
                    }

                    // If a delete throws but the item is gone afterwards, the exception filter
                    // counts the delete as done, logs a warning and moves on. If the item still
                    // exists, the exception passes to the outer catch, which ends the loop and
                    // keeps the items not yet visited.
                    try
                    {
                        _deleteProjectItem(projectItem);
                    }
                    catch (Exception deleteException) when (!_exists(projectItem))
                    {
                        _logger.LogWarning(deleteException,
                            "An item of the failed calibration was deleted, but its delete then reported an error.");
                    }
                }

                // Logged only when every listed item was either deleted or already gone.
                _logger.LogInformation("Rolled back calibration due to error.");
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    "Could not roll back the failed calibration; the items not yet deleted are kept.");
            }
        }

        /// <summary>
        /// Loads the sample and calibration measurements by id inside a new unit of work, so both
        /// come from the same unit of work that adds and commits the calibrated measurement.
        /// </summary>
        private CalibratedMeasurement _createCalibratedMeasurement(IUserDefinedCalibrationConfig config,
            long sampleMeasurementId, long calibrationMeasurementId,
            List<WellaRia.Entities.IProjectItem> createdProjectItems)
        {
            CalibratedMeasurement calibratedMeasurement;

            using (var uow = _projectContext.CreateUnitOfWork())
            {
                var sampleMeasurement = uow.MeasurementRepository.Get(sampleMeasurementId);
                var calibrationMeasurement = uow.MeasurementRepository.Get(calibrationMeasurementId);
                calibratedMeasurement =
                    _calibratedMeasurementLifeCycle.CreateCalibratedMeasurement(config, sampleMeasurement, calibrationMeasurement);
                uow.CalibratedMeasurementRepository.Add(calibratedMeasurement);
                // As with new measurements, it is listed before the commit and gets its graph
                // config only after the commit.
                createdProjectItems.Add(calibratedMeasurement);
                uow.Commit();
            }

            using var graphConfigService = _graphConfigServiceFactory.CreateGraphConfigService();
            ProjectItemGraphConfig calibratedMeasurementGraphConfig = _graphConfigFactory.Create(calibratedMeasurement);
            graphConfigService.AddNewGraphConfig(calibratedMeasurementGraphConfig);

            return calibratedMeasurement;
        }

        /// <summary>
        /// Calibrates the blockade magnitudes of the sample measurement to the (existing)
        /// calibrated measurement in batches, saving each batch to the database right away
        /// so that the whole set of particles is never held in memory at once.
        /// </summary>
        /// <param name="config">The calibration configuration.</param>
        /// <param name="calibrationMeasurement">The calibration measurement.</param>
        /// <param name="sampleMeasurement">The sample measurement.</param>
        /// <param name="calibratedMeasurement">The calibrated measurement.</param>
        private void _calibrateBlockadesInSampleMeasurementInBatches(IUserDefinedCalibrationConfig config,
            Measurement calibrationMeasurement, Measurement sampleMeasurement,
            CalibratedMeasurement calibratedMeasurement)
        {
            // The calibration service is chosen by the configured calibration type and given the
            // calibration measurement's NanoporeZeta_mV and CalibrationParticleZetaMean_mV values.
            ICalibrationService calibrationService =
                _calibrationServiceFactory.Create(config.CalibrationType,
                    calibrationMeasurement.NanoporeZeta_mV, calibrationMeasurement.CalibrationParticleZetaMean_mV);

            IParticleCalibrator calibrator =
                calibrationService.CreateCalibrator(calibratedMeasurement, sampleMeasurement, calibrationMeasurement);

            IReadOnlyList<Particle> batch;
            // CalibrateNextBatch returns how many particles it placed in batch, and the loop stops
            // at the first zero. With the default size of 1000 and counts of 1000, 1000, 500 and
            // then 0, three batches are saved. A batch saved before a later failure is already
            // committed when the failure reaches ExecuteAsync.
            while (calibrator.CalibrateNextBatch(_calibrateBatchSize, out batch) > 0)
            {
                // A fresh unit of work for each batch keeps each commit limited to that batch.
                using var uow = _projectContext.CreateUnitOfWork();
                uow.ParticleRepository.AddRange(batch);
                uow.Commit();
            }
        }

        #region IProjectAction implementation

        public bool CanExecute()
        {
            // Only reports whether a project is open; no calibration setting is checked here.
            return _projectContext.ProjectContextIsSet;
        }

        public async Task ExecuteAsync()
        {
            // This exception is thrown before Task.Run and outside the catch below, so it reaches
            // the caller directly and starts no roll-back.
            if (!CanExecute())
            {
                throw new InvalidOperationException("Cannot calibrate with no project open.");
            }

            // The whole flow, prompts included, runs inside Task.Run on a thread-pool thread, and
            // awaiting it finishes only when the flow is done, including any roll-back and error
            // dialog.
            await Task.Run(async () =>
            {
                // All the project items created as part of this calibration, in the order they
                // are created. If anything fails the creation, the ones created so far are
                // deleted so that the project is left unchanged.
                List<WellaRia.Entities.IProjectItem> createdProjectItems = new();

                try
                {
                    _logger.LogInformation("Prompting user to specify calibration configuration");

                    IUserDefinedCalibrationConfig? config = await _calibrationPrompt.PromptUserAsync();

                    //If nothing is returned, the user cancelled the prompt
                    if (config == null)
                    {
                        _logger.LogInformation("User cancelled the calibrate measurement prompt.");
                        // Nothing has been created yet, so there is nothing to roll back; the
                        // finally block still runs.
                        return;
                    }

                    // Shown only after the prompt returns a config, so the loading dialog never
                    // appears while the prompt is open.
                    await _loadingPrompt.ShowLoadingPromptDialog("Creating Calibrated Measurement...");

                    _logger.LogInformation("User specified calibration configuration. Processing...");
                    MeasurementConfig sampleMeasurementConfig =
                        _calibratedMeasurementLifeCycle.GetSampleMeasurementConfig(config);
                    // The sample measurement is always created new and is always the first item in
                    // createdProjectItems.
                    Measurement sampleMeasurement = _createMeasurement(sampleMeasurementConfig, createdProjectItems);
                    _logger.LogDebug("Created sample measurement corresponding to " + config.CalibratedMeasurementName);

                    Measurement calibrationMeasurement;
                    //If we have the handle to an element, simply resolve it
                    if (config.CalibrationMeasurementHandle.HasValue)
                    {
                        // A measurement resolved from a handle is not added to
                        // createdProjectItems, so a roll-back never deletes it. The cast throws
                        // InvalidCastException if the handle resolves to something other than a
                        // Measurement, and the catch below handles it.
                        calibrationMeasurement =
                            (Measurement)_projectItemHandleService.ResolveHandle(config.CalibrationMeasurementHandle.Value);
                    }
                    else
                    {
                        MeasurementConfig calibrationMeasurementConfig =
                            _calibratedMeasurementLifeCycle.GetCalibrationMeasurementConfig(config);

                        // If an identical calibration measurement already exists in the project,
                        // use it instead of creating a duplicate of it (it is shared between the
                        // different calibrated measurements created from it).
                        Measurement? existingCalibrationMeasurement =
                            _calibratedMeasurementLifeCycle.FindExistingCalibrationMeasurement(calibrationMeasurementConfig);
                        if (existingCalibrationMeasurement != null)
                        {
                            // Not added to createdProjectItems, so a roll-back leaves this shared
                            // measurement in place.
                            calibrationMeasurement = existingCalibrationMeasurement;
                            _logger.LogInformation("Using the existing calibration measurement \"" +
                                                   calibrationMeasurement.MeasurementName + "\" for " + config.CalibratedMeasurementName);
                        }
                        else
                        {
                            // Only a newly created calibration measurement joins
                            // createdProjectItems.
                            calibrationMeasurement = _createMeasurement(calibrationMeasurementConfig, createdProjectItems);
                            _logger.LogDebug("Created calibration measurement corresponding to " +
                                             config.CalibratedMeasurementName);
                        }
                    }

                    // Ids are passed instead of the entities so that _createCalibratedMeasurement
                    // reloads both measurements in its own unit of work.
                    CalibratedMeasurement calibratedMeasurement = _createCalibratedMeasurement(config,
                        sampleMeasurement.Id, calibrationMeasurement.Id, createdProjectItems);
                    // Runs only after the calibrated measurement has been committed, because the
                    // calibrator is created for that existing calibrated measurement.
                    _calibrateBlockadesInSampleMeasurementInBatches(config, calibrationMeasurement,
                        sampleMeasurement, calibratedMeasurement);

                    _logger.LogInformation("Calibration successful.");
                }
                catch (Exception e)
                {
                    // Any failure after the prompt ends up here, including a bad cast or a failed
                    // batch. The roll-back runs first, then the loading dialog is closed and the
                    // error dialog is opened.
                    _logger.LogError(e, "Error occurred while calibrating.");
                    _rollBack(createdProjectItems);
                    // Closing here, before the error dialog opens, means the loading dialog is
                    // already gone while the error is shown; the finally block calls it again.
                    _loadingPrompt.CloseLoadingPromptDialog();
                    // A failure to show the error dialog is only logged, so ExecuteAsync does not
                    // throw for errors raised during calibration.
                    try
                    {
                        await _errorDialog.OpenDialogWindowAsync("Error Creating Calibrated Measurement", e);
                    }
                    catch (Exception dialogException)
                    {
                        _logger.LogError(dialogException, "Could not show the calibration error.");
                    }
                }
                finally
                {
                    // Runs after success, after a cancel and after the error handling.
                    _loadingPrompt.CloseLoadingPromptDialog();
                }
            });
        }

        #endregion
    }
}
