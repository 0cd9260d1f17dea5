/*
 * Imports one raw recording into the open project. It can skip the recording as a duplicate, then
 * stores a new Recording entity, creates its graph configuration, and streams the trace samples
 * through a trace processing service that writes blockades and updates the recording's statistics.
 * Duplicate detection keys on (sample name, nanopore ID, timestamp) and keeps an in-memory set of
 * those keys; the set is reloaded from the repository when the import session number changes and
 * grows as new recordings are created. The recording is committed before graph config and trace
 * processing, so a failure or cancellation in either step leads to an explicit delete. Only a
 * fully processed recording gets a ready-to-plot event.
 */
using Application.Services.Actions.ProjectItemActions;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Recordings;
using WellaRia.Services.Repositories;
using WellaRia.Services.TraceAnalysis;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.Logging;
using ValmemexCommon.Lannerel.Vcax;
using System;
using System.Collections.Generic;
using System.Threading;
using Domain.Services.DomainEvents;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;

namespace Application.Services.Actions.ProjectActions
{
    public class CreateRecordingAction : ICreateRecordingAction
    {
        private readonly ILogger<CreateRecordingAction> _logger;
        private readonly IProjectContext _projectContext;
        private readonly IDomainEventPublisher _domainEventPublisher;
        private readonly IRecordingFactory _recordingFactory;
        private readonly IProjectItemGraphConfigFactory _projectItemGraphConfigFactory;
        private readonly ITraceProcessingServiceFactory _traceProcessingServiceFactory;
        private readonly IProjectItemGraphConfigServiceFactory _graphConfigServiceFactory;
        private readonly ProjectItemDeleter _projectItemDeleter;
        /// <summary>
        /// Session number the cached set was loaded for. It is null until the first load, and null
        /// never equals an int, so the first duplicate check always reads the repository.
        /// </summary>
        private int? _knownRecordingsImportSession;
        /// <summary>
        /// Cached identity keys. Tuple equality compares all three parts, so the same name and
        /// nanopore ID with a different timestamp counts as a different recording.
        /// </summary>
        private readonly HashSet<(string SampleName, string NanoporeId, DateTime? Timestamp)> _knownRecordings = new ();

        public CreateRecordingAction(ILogger<CreateRecordingAction> logger, IProjectContext projectContext,
            IDomainEventPublisher domainEventPublisher, IRecordingFactory recordingFactory,
            IProjectItemGraphConfigFactory projectItemGraphConfigFactory,
            ITraceProcessingServiceFactory traceProcessingServiceFactory,
            IProjectItemGraphConfigServiceFactory graphConfigServiceFactory, ProjectItemDeleter projectItemDeleter)
        {
            _logger = logger;
            _projectContext = projectContext;
            _domainEventPublisher = domainEventPublisher;
            _recordingFactory = recordingFactory;
            _projectItemGraphConfigFactory = projectItemGraphConfigFactory;
            _traceProcessingServiceFactory = traceProcessingServiceFactory;
            _graphConfigServiceFactory = graphConfigServiceFactory;
            _projectItemDeleter = projectItemDeleter;
        }

        /// <summary>
        /// Returns the set of (name, nanopore ID, timestamp) triplets for every recording in the project.
        /// The set is cached against <paramref name="importSession"/> so that the database is only hit
        /// once per import session.
        /// </summary>
        private HashSet<(string SampleName, string NanoporeId, DateTime? Timestamp)> _getKnownRecordings(int importSession)
        {
            // Example: calls with sessions 3, 3, 4 read the repository on the first and third call
            // only, and the second call reuses the set.
            if (_knownRecordingsImportSession != importSession)
            {
                // Emptied before reloading so keys cached for an earlier session do not carry into
                // the new one.
                _knownRecordings.Clear();
                using (IUnitOfWork unitOfWork = _projectContext.CreateUnitOfWork())
                {
                    foreach (Recording recording in unitOfWork.RecordingRepository.GetAllRecordings())
                    {
                        _knownRecordings.Add((recording.SampleName, recording.NanoporeId,
                            recording.RecordingTimestamp));
                    }
                }
                _knownRecordingsImportSession = importSession;
            }
            return _knownRecordings;
        }

        /// <summary>
        /// Checks whether a recording with the same (name, ID, timestamp) already exists in the project.
        /// Always returns false when the recording has no timestamp, since the identity would then be ambiguous.
        /// </summary>
        private bool _isDuplicate(RecordingInfo recordingInfo, int importSession)
        {
            if (recordingInfo.RecordingTimestamp == null)
            {
                return false;
            }
            HashSet<(string SampleName, string NanoporeId, DateTime? Timestamp)> knownRecordings =
                _getKnownRecordings(importSession);
            return knownRecordings.Contains((recordingInfo.SampleName, recordingInfo.NanoporeId,
                recordingInfo.RecordingTimestamp));
        }

        /// <summary>
        /// Returns SkippedAsDuplicate, Cancelled or Created(recording). Exceptions from graph
        /// config or trace processing propagate after the recording is deleted. When
        /// checkForDuplicates is false, the known-recordings set is neither read nor updated.
        /// </summary>
        public RecordingCreation CreateRecording(IRawRecordingContents rawRecordingContents,
            bool checkForDuplicates, int importSession, CancellationToken cancellationToken)
        {
            TraceInfo traceInfo = rawRecordingContents.GetTraceInfo();
            RecordingInfo recordingInfo = rawRecordingContents.GetRecordingInfo();

            // The && short-circuits, so the repository is not read at all when duplicate checking
            // is off.
            if (checkForDuplicates && _isDuplicate(recordingInfo, importSession))
            {
                _logger.LogInformation($"Skipping recording {recordingInfo.SampleName} as it already exists in the project");
                return RecordingCreation.SkippedAsDuplicate;
            }

            // Checked before anything is written, so cancelling here leaves nothing to clean up.
            if (cancellationToken.IsCancellationRequested)
            {
                return RecordingCreation.Cancelled;
            }

            Recording recording;
            // The recording is committed in its own unit of work, so it has an Id before graph
            // config and trace processing run. From here on, every early exit deletes it.
            using (IUnitOfWork unitOfWork = _projectContext.CreateUnitOfWork())
            {
                WellaRia.Entities.Projects.Project project = unitOfWork.ProjectRepository.GetProject();
                recording = _recordingFactory.CreateRecording(project, traceInfo, recordingInfo);
                unitOfWork.RecordingRepository.Add(recording);
                unitOfWork.Commit();

                if (checkForDuplicates)
                {
                    // Register the new recording so that subsequent recordings in this batch
                    // are compared against it as well.
                    _getKnownRecordings(importSession).Add((recording.SampleName, recording.NanoporeId,
                        recording.RecordingTimestamp));
                }

                _logger.LogInformation($"Created new recording {recording.SampleName}");
            }

            bool traceProcessingStatus;
            // Any exception deletes the recording, and the bare throw rethrows the original
            // exception with its stack trace.
            try
            {
                _createGraphConfig(recording);

                traceProcessingStatus = _processTrace(rawRecordingContents, traceInfo, recordingInfo, recording, cancellationToken);
            }
            catch (Exception)
            {
                _removeHalfImportedRecording(recording);
                throw;
            }

            // A false result comes only from cancellation inside _processTrace; exceptions take
            // the catch path above.
            if (!traceProcessingStatus)
            {
                // Trace processing was cancelled.
                _removeHalfImportedRecording(recording);
                return RecordingCreation.Cancelled;
            }

            // Published only after trace processing has committed, using the Id assigned when the
            // recording was committed above.
            _domainEventPublisher.PublishEvent(new ProjectItemReadyToPlotEvent(
                new ProjectItemHandle(typeof(Recording), recording.Id), importSession));

            return RecordingCreation.Created(recording);
        }

        private void _createGraphConfig(Recording recording)
        {
            using (ProjectItemGraphConfigService projectItemGraphConfigService =
                   _graphConfigServiceFactory.CreateGraphConfigService())
            {
                var newGraphConfig = _projectItemGraphConfigFactory.Create(recording);
                projectItemGraphConfigService.AddNewGraphConfig(newGraphConfig);
                _logger.LogInformation($"Created new graph config for recording {recording.SampleName}");
            }
        }

        /// <summary>
        /// Returns true once all samples are consumed, blockades stored and stats committed.
        /// Returns false only when it sees cancellation. All blockade inserts and the stats update
        /// share one unit of work with an explicit transaction that is committed only at the end.
        /// </summary>
        private bool _processTrace(IRawRecordingContents rawRecordingContents, TraceInfo traceInfo,
            RecordingInfo recordingInfo, Recording recording, CancellationToken cancellationToken)
        {
            ITraceProcessingService traceProcessingService =
                _traceProcessingServiceFactory.CreateTraceProcessingService(recordingInfo, traceInfo, recording);

            IVcaxSampleReader vcaxSampleReader = rawRecordingContents.GetTraceSamples();

            using (IUnitOfWork unitOfWork = _projectContext.CreateUnitOfWork())
            {
                // Opened before the loop so that every round's blockades and the statistics update
                // are committed together by the single Commit below.
                unitOfWork.BeginTransaction();

                // Each round asks the service to consume from the sample reader and continues
                // while the result is positive. The blockades found are inserted straight into the
                // repository before the next round.
                while (traceProcessingService.ConsumeBatches(vcaxSampleReader, batchSize_Samples: 25000, batchCount: 16) > 0)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Half-imported recordings will be removed.
                        return false;
                    }
                    IReadOnlyList<Blockade> blockadeList = traceProcessingService.ExtractBlockades(unitOfWork);
                    unitOfWork.BlockadeRepository.DirectInsert(blockadeList);
                }

                // Checked again because the loop can end without its inner check running, for
                // example when the first round already returns zero.
                if (cancellationToken.IsCancellationRequested)
                {
                    // Half-imported recordings will be removed.
                    return false;
                }
                // Stores the blockades the service still holds once the reader reports nothing
                // more, before the stats are updated.
                unitOfWork.BlockadeRepository.DirectInsert(traceProcessingService.ExtractRemainingBlockades(unitOfWork));

                // Reloads the recording through this unit of work, whose Commit follows, rather
                // than changing the instance created in the earlier unit of work, which has
                // already been disposed.
                Recording tracedRecording = unitOfWork.RecordingRepository.Get(recording.Id);
                traceProcessingService.UpdateRecordingStats(tracedRecording);

                unitOfWork.Commit();
                _logger.LogInformation($"Extracted trace and blockades from recording {recording.SampleName}");
            }

            // Called after the using block, so it runs only once the commit has succeeded.
            traceProcessingService.PublishRecordingProcessed();
            return true;
        }

        /// <summary>
        /// Deletes a recording whose import did not finish. If DeleteEach returns any items, the
        /// deletion is treated as failed, and the recording stays both in the project and in the
        /// known set.
        /// </summary>
        private void _removeHalfImportedRecording(Recording recording)
        {
            /// If we cannot remove the half imported recording
            /// we will just keep it without blockades
            if (_projectItemDeleter.DeleteEach(new[] { recording }, item => item.SampleName).Count > 0)
            {
                _logger.LogInformation($"The half-imported recording {recording.SampleName} is kept without its blockades.");
            }
            else
            {
                // Keep the registry from claiming a recording that is no longer in the project.
                _knownRecordings.Remove((recording.SampleName, recording.NanoporeId, recording.RecordingTimestamp));
                _logger.LogInformation($"Removed the half-imported recording {recording.SampleName}");
            }
        }
    }
}
