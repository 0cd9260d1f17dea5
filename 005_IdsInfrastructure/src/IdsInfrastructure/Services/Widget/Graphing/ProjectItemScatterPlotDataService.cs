/*
 * Builds scatter plot series for recordings, calibrated measurements and measurement subsets from
 * the current ScatterPlotConfiguration, and stores them in the base class's per-item list. Each
 * Visit loads the item's graph config and picks the blockade or particle repository by plot type.
 * It then sets the legend text and appends the points under a ProjectItemHandle, replacing any
 * earlier entry for that item. ProjectItemSupported and RecordingsSupported report which items the
 * configured plot type can be drawn for.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;


namespace IdsInfrastructure.Services.Widget.Graphing;

    public class ProjectItemScatterPlotDataService : ProjectItemGraphDataService
    {
	readonly ILogger<ProjectItemScatterPlotDataService> _logger;
	private IProjectContext _projectContext;
	private ScatterPlotConfiguration _scatterPlotConfiguration;
	private IProjectItemGraphConfigServiceFactory _graphConfigRepositoryFactory;

	/// <summary>
	/// The four blockade-only plot types; RecordingsSupported accepts recordings only for these.
	/// </summary>
	private static readonly HashSet<ScatterPlotType> _recordingScatterPlotTypes = new()
	{
	    ScatterPlotType.BlockadeFwhmVsMagnitude,
	    ScatterPlotType.BlockadeDurationVsMagnitude,
	    ScatterPlotType.BlockadeFwhmVsDuration,
	    ScatterPlotType.BlockadeCountVsBlockadeStartTime
	};

	/// <summary>
	/// Unlike the histogram helper, this returns true for particle-based types, so the switch arms
	/// below read ParticleRepository on true.
	/// </summary>
	private bool _scatterPlotTypeCorrespondsToParticles(ScatterPlotType scatterPlotType)
	{
	    switch (scatterPlotType)
	    {
		case ScatterPlotType.BlockadeCountVsBlockadeStartTime:
		case ScatterPlotType.BlockadeFwhmVsDuration:
		case ScatterPlotType.BlockadeDurationVsMagnitude:
		case ScatterPlotType.BlockadeFwhmVsMagnitude:
		    return false;
		case ScatterPlotType.ParticleSizeVsCharge:
		case ScatterPlotType.BlockadeDurationVsParticleSize:
		case ScatterPlotType.BlockadeFwhmVsParticleSize:
		    return true;
	    }

	    // Reached only for a ScatterPlotType value that is not listed above.
	    throw new InvalidOperationException("Unknown scatter plot type " + scatterPlotType);
	}

	public ProjectItemScatterPlotDataService(ILogger<ProjectItemScatterPlotDataService> logger,
	    IProjectContext projectContext,
	    ScatterPlotConfiguration scatterPlotConfiguration,
	    IProjectItemGraphConfigServiceFactory graphConfigServiceFactory)
	{
	    this._projectContext = projectContext;
	    this._scatterPlotConfiguration = scatterPlotConfiguration;
	    this._graphConfigRepositoryFactory = graphConfigServiceFactory;
	    this._logger = logger;
	}

	/// <summary>
	/// Swaps the configuration only. Existing entries keep their old points until the item is
	/// visited again or Reset runs.
	/// </summary>
	public void UpdateConfiguration(ScatterPlotConfiguration scatterPlotConfiguration)
	{
	    this._scatterPlotConfiguration = scatterPlotConfiguration;
	}

	public override bool RecordingsSupported =>
	    _recordingScatterPlotTypes.Contains(_scatterPlotConfiguration.ScatterPlotType);

	public override bool ProjectItemSupported(IProjectItem projectItem)
	{
	    // Recordings depend only on the plot type; ParticleSizeVsCharge, for example, makes them
	    // unsupported.
	    if (projectItem is Recording)
	    {
		return RecordingsSupported;
	    }

	    switch (_scatterPlotConfiguration.ScatterPlotType)
	    {
		// Size-versus-charge needs a SizeAndZeta calibration. It is checked on the measurement
		// itself or, for a subset, on the calibrated measurement the repository returns for it
		// inside a short-lived unit of work.
		case ScatterPlotType.ParticleSizeVsCharge:
		    switch (projectItem)
		    {
			case CalibratedMeasurement calibratedMeasurement:
			    return calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta;
			case MeasurementSubset measurementSubset:
			    using (var unitOfWork = _projectContext.CreateUnitOfWork())
			    {
				var calibratedMeasurement =
				    unitOfWork.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset);
				return calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta;
			    }
			default:
			    return false;
		    }
		// These three types accept any calibrated measurement or subset without checking the
		// calibration type.
		case ScatterPlotType.BlockadeDurationVsParticleSize:
		case ScatterPlotType.BlockadeFwhmVsParticleSize:
		case ScatterPlotType.BlockadeFwhmVsMagnitude:
		    switch (projectItem)
		    {
			case CalibratedMeasurement _:
			case MeasurementSubset _:
			    return true;
			default:
			    return false;
		    }
	    }

	    // BlockadeDurationVsMagnitude, BlockadeFwhmVsDuration and BlockadeCountVsBlockadeStartTime
	    // reach here for non-recording items, so those types are supported for recordings only.
	    return false;
	}

	public void Remove(ProjectItemHandle projectItemHandle)
	{
	    this.RemoveGraphData(projectItemHandle);
	}

	public override void Visit(Recording recording)
	{
	    _logger.LogDebug($"Retrieving {_scatterPlotConfiguration.ScatterPlotType} data from {recording.SampleName}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(recording);
	    // Particle-based types throw here. RecordingsSupported is false for all of them, so
	    // ProjectItemSupported reports recordings as unsupported for these types.
	    if (_scatterPlotTypeCorrespondsToParticles(_scatterPlotConfiguration.ScatterPlotType))
	    {
		throw new NotImplementedException(
		    "Have not implemented ParticleRepository.GetScatterPlotDataFromRecording");
	    }

	    var graphPoints = unitOfWork.BlockadeRepository.GetScatterPlotDataFromRecording(
		recording, _scatterPlotConfiguration);
	    graphPoints.LegendText = recording.GetDisplayName();

	    // Keyed by entry type and Id, so revisiting a recording replaces its series.
	    this.AppendGraphData(new ProjectItemHandle(typeof(Recording), recording.Id), new(graphPoints, config));

	    _logger.LogDebug("Retrieved Scatter plot data.");
	}

	/// <summary>
	/// ProjectItemSupported accepts a plain Measurement under no plot type, and visiting one
	/// throws.
	/// </summary>
	public override void Visit(Measurement measurement)
	{
	    throw new InvalidOperationException();
	}

	public override void Visit(CalibratedMeasurement calibratedMeasurement)
	{
	    _logger.LogDebug(
		$"Retrieving {_scatterPlotConfiguration.ScatterPlotType} data from {calibratedMeasurement.Name}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(calibratedMeasurement);
	    // For example, BlockadeFwhmVsParticleSize maps to true and reads particles, while
	    // BlockadeFwhmVsMagnitude maps to false and reads blockades.
	    var graphPoints = _scatterPlotTypeCorrespondsToParticles(_scatterPlotConfiguration.ScatterPlotType) switch
	    {
		true =>
		    unitOfWork.ParticleRepository.GetScatterPlotDataFromCalibratedMeasurement(
			calibratedMeasurement, _scatterPlotConfiguration),
		false =>
		    unitOfWork.BlockadeRepository.GetScatterPlotDataFromCalibratedMeasurement(
			calibratedMeasurement, _scatterPlotConfiguration)
	    };

	    // Overwrites any legend text from the repository with the measurement name.
	    graphPoints.LegendText = calibratedMeasurement.Name;

	    this.AppendGraphData(new ProjectItemHandle(typeof(CalibratedMeasurement), calibratedMeasurement.Id), new (graphPoints, config));

	    _logger.LogDebug("Retrieved Scatter plot data.");
	}

	public override void Visit(MeasurementSubset measurementSubset)
	{
	    _logger.LogDebug(
		$"Retrieving {_scatterPlotConfiguration.ScatterPlotType} data from {measurementSubset.MeasurementSubsetName}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(measurementSubset);
	    var graphPoints = _scatterPlotTypeCorrespondsToParticles(_scatterPlotConfiguration.ScatterPlotType) switch
	    {
		true =>
		    unitOfWork.ParticleRepository.GetScatterPlotDataFromMeasurementSubset
		    (measurementSubset, _scatterPlotConfiguration),

		false =>
		    unitOfWork.BlockadeRepository.GetScatterPlotDataFromMeasurementSubset(
			measurementSubset, _scatterPlotConfiguration)
	    };
	    // The subset name becomes the legend, set after the repository has built the points.
	    graphPoints.LegendText = measurementSubset.MeasurementSubsetName;

	    this.AppendGraphData(new ProjectItemHandle(typeof(MeasurementSubset), measurementSubset.Id), new (graphPoints, config));

	    _logger.LogDebug("Retrieved Scatter plot data.");
	}

    }
