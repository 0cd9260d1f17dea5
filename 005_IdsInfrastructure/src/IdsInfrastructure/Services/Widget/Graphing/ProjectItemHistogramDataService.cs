/*
 * Builds histogram series for recordings, calibrated measurements and measurement subsets from the
 * current HistogramConfiguration, and stores them in the base class's per-item list. Each Visit
 * opens a unit of work and a graph config service and reads the item's graph config. It then
 * fetches points from the blockade or particle repository, depending on the histogram type, sets
 * the legend text and appends the result under a ProjectItemHandle. ProjectItemSupported and
 * RecordingsSupported tell which items the current configuration can plot. AutomaticBinSizeOf asks
 * the same repositories for a bin size estimate.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets.Graphing;

namespace IdsInfrastructure.Services.Widget.Graphing;

    public class ProjectItemHistogramDataService : ProjectItemGraphDataService
    {
	private IProjectContext _projectContext;
	private HistogramConfiguration _histogramConfiguration;
	private readonly ILogger<ProjectItemHistogramDataService> _logger;
	private IProjectItemGraphConfigServiceFactory _graphConfigRepositoryFactory;

	/// <summary>
	/// The three blockade histogram types; these are the only types for which RecordingsSupported
	/// accepts recordings.
	/// </summary>
	private static readonly HashSet<HistogramType> _recordingHistogramTypes =
	[
	    HistogramType.BlockadeMagnitude,
	    HistogramType.BlockadeFwhm,
	    HistogramType.BlockadeDuration
	];

	public ProjectItemHistogramDataService(ILogger<ProjectItemHistogramDataService> logger,
	    IProjectContext projectContext,
	    HistogramConfiguration histogramConfiguration,
	    IProjectItemGraphConfigServiceFactory graphConfigServiceFactory)
	{
	    this._graphConfigRepositoryFactory = graphConfigServiceFactory;
	    this._histogramConfiguration = histogramConfiguration;
	    this._projectContext = projectContext;
	    this._logger = logger;
	}

	/// <summary>
	/// Replaces the configuration without touching stored entries. Those entries keep the data
	/// built with the old settings until the item is visited again or Reset is called.
	/// </summary>
	public void UpdateConfiguration(HistogramConfiguration histogramConfiguration)
	{
	    this._histogramConfiguration = histogramConfiguration;
	}

	/// <summary>
	/// Splits histogram types into blockade-based (true) and particle-based (false); the result
	/// chooses between BlockadeRepository and ParticleRepository.
	/// </summary>
	private bool _histogramTypeCorrespondsToBlockades(HistogramType histogramType)
	{
	    switch (histogramType)
	    {
		case HistogramType.BlockadeMagnitude:
		case HistogramType.BlockadeDuration:
		case HistogramType.BlockadeFwhm:
		    return true;
		case HistogramType.ParticleSize:
		case HistogramType.ParticleCharge:
		    return false;
	    }

	    // Reached only for a HistogramType value that is not listed above.
	    throw new InvalidOperationException("Unknown histogram type " + histogramType);
	}

	public AutomaticBinSizeEstimate? AutomaticBinSizeOf(IProjectItem projectItem)
	{
	    using var unitOfWork = _projectContext.CreateUnitOfWork();

	    bool useBlockades = _histogramTypeCorrespondsToBlockades(_histogramConfiguration.HistogramType);

	    switch (projectItem)
	    {
		// Recordings always go to BlockadeRepository, whatever the histogram type; useBlockades
		// decides only for the other two item kinds.
		case Recording recording:
		    return unitOfWork.BlockadeRepository.GetAutomaticHistogramBinSizeFromRecording(
			recording, _histogramConfiguration);

		case CalibratedMeasurement calibratedMeasurement:
		    if (useBlockades)
		    {
			return unitOfWork.BlockadeRepository.GetAutomaticHistogramBinSizeFromCalibratedMeasurement(
			    calibratedMeasurement,
			    _histogramConfiguration);
		    }

		    return unitOfWork.ParticleRepository.GetAutomaticHistogramBinSizeFromCalibratedMeasurement(
			calibratedMeasurement,
			_histogramConfiguration);

		case MeasurementSubset measurementSubset:
		    if (useBlockades)
		    {
			return unitOfWork.BlockadeRepository.GetAutomaticHistogramBinSizeFromMeasurementSubset(
			    measurementSubset,
			    _histogramConfiguration);
		    }

		    return unitOfWork.ParticleRepository.GetAutomaticHistogramBinSizeFromMeasurementSubset(
			measurementSubset,
			_histogramConfiguration);
		// Plain measurements and any other item kind have no source for a bin size.
		default:
		    throw new InvalidOperationException("Cannot derive a bin size from a " +
			projectItem.GetType().Name);
	    }
	}

	public override void Visit(Recording recording)
	{
	    _logger.LogDebug($"Retrieving {_histogramConfiguration.HistogramType} data from {recording.SampleName}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(recording);
	    if (!_histogramTypeCorrespondsToBlockades(_histogramConfiguration.HistogramType))
	    {
		throw new NotImplementedException("Have not implemented ParticleRepository.GetHistogramDataFromRecording");
	    }

	    var graphPoints = unitOfWork.BlockadeRepository.GetHistogramDataFromRecording(recording, _histogramConfiguration);
	    graphPoints.LegendText = recording.GetDisplayName();

	    // The handle pairs the entry type with the Id, so visiting the same recording again
	    // replaces its entry instead of adding a second series.
	    this.AppendGraphData(new ProjectItemHandle(typeof(Recording), recording.Id), new GraphData(graphPoints, config));

	    _logger.LogDebug("Histogram data retrieved.");
	}

	public void Remove(ProjectItemHandle projectItemHandle)
	{
	    this.RemoveGraphData(projectItemHandle);
	}

	/// <summary>
	/// ProjectItemSupported accepts a plain Measurement under no histogram type, and visiting one
	/// throws.
	/// </summary>
	public override void Visit(Measurement measurement)
	{
	    throw new InvalidOperationException();
	}

	public override void Visit(CalibratedMeasurement calibratedMeasurement)
	{
	    _logger.LogDebug($"Retrieving {_histogramConfiguration.HistogramType} data from {calibratedMeasurement.Name}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(calibratedMeasurement);
	    // The bool switch picks the repository. For example, BlockadeDuration gives true and reads
	    // blockades, while ParticleSize gives false and reads particles.
	    var graphPoints = _histogramTypeCorrespondsToBlockades(_histogramConfiguration.HistogramType) switch
	    {
		true => unitOfWork.BlockadeRepository.GetHistogramDataFromCalibratedMeasurement(
		    calibratedMeasurement, _histogramConfiguration),
		false => unitOfWork.ParticleRepository.GetHistogramDataFromCalibratedMeasurement(
		    calibratedMeasurement, _histogramConfiguration)
	    };

	    // Set after the fetch, so the measurement name overwrites whatever legend text the
	    // repository returned.
	    graphPoints.LegendText = calibratedMeasurement.Name;

	    this.AppendGraphData(new ProjectItemHandle(typeof(CalibratedMeasurement), calibratedMeasurement.Id), new GraphData(graphPoints, config));

	    _logger.LogDebug("Histogram data retrieved.");
	}

	public override void Visit(MeasurementSubset measurementSubset)
	{
	    _logger.LogDebug(
		$"Retrieving {_histogramConfiguration.HistogramType} data from {measurementSubset.MeasurementSubsetName}...");

	    using var unitOfWork = _projectContext.CreateUnitOfWork();
	    using var repo = _graphConfigRepositoryFactory.CreateGraphConfigService();

	    var config = repo.GetFromProjectItem(measurementSubset);
	    var graphPoints = _histogramTypeCorrespondsToBlockades(_histogramConfiguration.HistogramType) switch
	    {
		true => unitOfWork.BlockadeRepository.GetHistogramDataFromMeasurementSubset(
		    measurementSubset, _histogramConfiguration),
		false => unitOfWork.ParticleRepository.GetHistogramDataFromMeasurementSubset(
		    measurementSubset, _histogramConfiguration)
	    };

	    graphPoints.LegendText = measurementSubset.MeasurementSubsetName;

	    this.AppendGraphData(new ProjectItemHandle(typeof(MeasurementSubset), measurementSubset.Id), new GraphData(graphPoints, config));

	    _logger.LogDebug("Histogram data retrieved.");
	}

	/// <summary>
	/// Particle histogram types make recordings unsupported; these are the same types that
	/// Visit(Recording) rejects.
	/// </summary>
	public override bool RecordingsSupported =>
	    _recordingHistogramTypes.Contains(_histogramConfiguration.HistogramType);

	public override bool ProjectItemSupported(IProjectItem projectItem)
	{
	    // Recordings are decided by histogram type alone, before the switch below.
	    if (projectItem is Recording)
	    {
		return RecordingsSupported;
	    }

	    switch (_histogramConfiguration.HistogramType)
	    {
		case HistogramType.ParticleSize:
		    switch (projectItem)
		    {
			case CalibratedMeasurement calibratedMeasurement:
			    // Concentration units need a SizeAndConcentration calibration. With
			    // Concentration_pPerMl and a SizeAndZeta calibration this returns false; any other
			    // unit type returns true for any calibration.
			    if (_histogramConfiguration.UnitType == HistogramUnitType.Concentration_pPerMl &&
				calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration)
			    {
				return false;
			    }
			    return true;
			case MeasurementSubset measurementSubset:
			    // A subset is checked through the calibrated measurement the repository returns
			    // for it, loaded in a short-lived unit of work, and the same concentration rule
			    // applies.
			    using (var unitOfWork = _projectContext.CreateUnitOfWork())
			    {
				var calibratedMeasurement = 
				    unitOfWork.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset);
				if (_histogramConfiguration.UnitType == HistogramUnitType.Concentration_pPerMl &&
				    calibratedMeasurement.CalibrationType != CalibrationType.SizeAndConcentration)
				{
				    return false;
				}
			    }
			    return true;
			default:
			    return false;
		    }

		// Charge histograms need a SizeAndZeta calibration, either on the measurement itself or,
		// for a subset, on the measurement the repository returns for it.
		case HistogramType.ParticleCharge:
		    switch (projectItem)
		    {
			case CalibratedMeasurement calibratedMeasurement:
			    return (calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta);
			case MeasurementSubset measurementSubset:
			    using (var unitOfWork = _projectContext.CreateUnitOfWork())
			    {
				CalibratedMeasurement calibratedMeasurement =
				    unitOfWork.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset);
				return calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta;
			    }
			default:
			    return false;
		    }
	    }

	    // Blockade histogram types land here for calibrated measurements and subsets, so for those
	    // types only recordings are reported as supported.
	    return false;
	}
    }
