/*
 * Keeps a list of project item handles, added through the visitor methods, and serves paged
 * blockade summaries for the item in that list through the data helper, using the current
 * configuration. Visits, removals, resets and configuration changes all raise
 * ParticleSummaryUpdated so listeners can refresh. Page count, current page and CSV export all
 * call Single(), so they need exactly one handle in the list. CSV export records the handle and
 * configuration when it is prepared, then writes every page through a writer from the factory.
 */
using System;  
using System.Collections.Generic;  
using System.Linq;  
using System.Threading.Tasks;  
using Microsoft.Extensions.Logging;  
using WellaRia.Entities;  
using WellaRia.Entities.Measurements;  
using WellaRia.Entities.Recordings;  
using WellaRia.Other.Widgets;  
using WellaRia.Services.Projects;  
using WellaRia.Services.Repositories;  
using WellaRia.Services.Widget;  
using WellaRia.Services.Widgets;  
using WellaRia.ValueObjects;  
  
namespace WellaRia.Services.ProjectItem;  
  
public class BlockadeSummaryDataService : IProjectItemDataService, IProjectItemOperationVisitor  
{
    private readonly IBlockadeSummaryCsvWriterFactory _blockadeSummaryCsvWriterFactory;  
    private readonly IBlockadeSummaryDataHelper _blockadeSummaryDataHelper;  
    private readonly ILogger<BlockadeSummaryDataService> _logger;
    private readonly IProjectContext _projectContext;
    private readonly IProjectItemHandleService _projectItemHandleService;

    /// <summary>
    /// Configuration given at construction; Reset goes back to it.
    /// </summary>
    private readonly BlockadeSummaryConfiguration _defaultParticleSummaryConfiguration;
    /// <summary>
    /// Configuration used for page count, current page and export; UpdateConfiguration replaces it.
    /// </summary>
    private BlockadeSummaryConfiguration _currentParticleSummaryConfiguration;
    /// <summary>
    /// Handles of the items in the summary. The Visit methods add to it without checking
    /// ProjectItemSupported, so it can hold more than one handle.
    /// </summary>
    private List<ProjectItemHandle> _projectItemsInSummary = new();  
  
    public BlockadeSummaryDataService(IBlockadeSummaryCsvWriterFactory blockadeSummaryCsvWriterFactory,
                                      IBlockadeSummaryDataHelper blockadeSummaryDataHelper,
                                      ILogger<BlockadeSummaryDataService> logger,
                                      IProjectContext projectContext,
                                      IProjectItemHandleService projectItemHandleService,
                                      BlockadeSummaryConfiguration initialParticleSummaryConfiguration)
    {  
        _blockadeSummaryCsvWriterFactory = blockadeSummaryCsvWriterFactory;  
        _blockadeSummaryDataHelper = blockadeSummaryDataHelper;  
        _logger = logger;
        _projectContext = projectContext;
        _projectItemHandleService = projectItemHandleService;
        _defaultParticleSummaryConfiguration = initialParticleSummaryConfiguration;
        _currentParticleSummaryConfiguration = initialParticleSummaryConfiguration;
    }  
    
    public bool ProjectItemSupported(IProjectItem projectItem) {
        // Accepts a new item only while the list is empty and the item is not a Measurement, so
        // callers that check first keep the list at one handle.
        return _projectItemsInSummary.Any() == false && projectItem is not Measurement;
    }
    
    public int GetTotalPageCount() {
        // Single() throws InvalidOperationException when the list is empty or holds more than one
        // handle.
        return _blockadeSummaryDataHelper.GetTotalPageCount(_projectItemsInSummary.Single(), _currentParticleSummaryConfiguration);
    }
    
    public IReadOnlyList<BlockadeSummary> GetCurrentPageResults() {
        return _blockadeSummaryDataHelper.GetBlockadeSummaryPage(_projectItemsInSummary.Single(), _currentParticleSummaryConfiguration).ToList();
    }
    
    public Func<string, Task> PrepareCsvExport() {
        // The handle and the configuration reference are read now, so a later Reset or
        // UpdateConfiguration that replaces the field does not change what the returned delegate
        // exports.
        var projectItemHandle = _projectItemsInSummary.Single();
        var configuration = _currentParticleSummaryConfiguration;
        return targetPath => _exportToCsvAsync(projectItemHandle, configuration, targetPath);
    }
    
    private async Task _exportToCsvAsync(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration configuration, string targetPath) {
        var metadata = _blockadeSummaryDataHelper.GetBlockadeSummaryMetaData(projectItemHandle, configuration);
        // The using block disposes the writer after the last page, and also when a page write
        // throws.
        using (var csvWriter = await _blockadeSummaryCsvWriterFactory.Create(targetPath, metadata)) {
            int pageCount = _blockadeSummaryDataHelper.GetTotalPageCount(projectItemHandle, configuration);
            // A separate configuration starting at page 0 with the same page size and ordering, so
            // moving through pages does not change the page index of the configuration that was
            // captured. With a page count of 3, pages 0, 1 and 2 are written in that order.
            var indexPageConfig = new BlockadeSummaryConfiguration(0, configuration.PageSize, configuration.OrderedProperty, configuration.OrderAscending);

            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++) {
                indexPageConfig.CurrentPageIndex = pageIndex;
                var pagedResults =  _blockadeSummaryDataHelper.GetBlockadeSummaryPage(projectItemHandle, indexPageConfig);
                await csvWriter.WriteSummariesAsync(pagedResults);
            }
        }
    }
    
    public event EventHandler? ParticleSummaryUpdated;
    
    private void _onParticleSummaryUpdated() {
        ParticleSummaryUpdated?.Invoke(this, new EventArgs());
    }
    
    public void Reset() {
        _projectItemsInSummary.Clear();
        // Restores the constructor's configuration, so a page index or ordering set by
        // UpdateConfiguration is dropped.
        _currentParticleSummaryConfiguration = _defaultParticleSummaryConfiguration;
        _onParticleSummaryUpdated();
    }
    
    public void Remove(ProjectItemHandle projectItemHandle) {
        // List.Remove drops only the first equal handle. An absent handle leaves the list as it
        // was, but the event is still raised.
        _projectItemsInSummary.Remove(projectItemHandle);
        _onParticleSummaryUpdated();
    }

    public void Visit(Recording recording) {
        _logger.LogInformation("Adding Particle data from " + recording.SampleName);
                // Appends a handle and notifies. The same pattern is repeated for each item type
                // below.
                _projectItemsInSummary.Add(_projectItemHandleService.CreateHandle(recording));
        _onParticleSummaryUpdated();
    }   
        
    public void Visit(Measurement measurement) {
        _logger.LogInformation("Adding Particle data from " + measurement.MeasurementName);
        _projectItemsInSummary.Add(_projectItemHandleService.CreateHandle(measurement));
        _onParticleSummaryUpdated();
    }
    
    public void Visit(CalibratedMeasurement calibratedMeasurement) {
        _logger.LogInformation("Adding Particle data from " + calibratedMeasurement.Name);
        _projectItemsInSummary.Add(_projectItemHandleService.CreateHandle(calibratedMeasurement));
        _onParticleSummaryUpdated();
    }

    public void Visit(MeasurementSubset measurementSubset) {
        _logger.LogInformation("Adding Particle data from " + measurementSubset.MeasurementSubsetName);
        _projectItemsInSummary.Add(_projectItemHandleService.CreateHandle(measurementSubset));
        _onParticleSummaryUpdated();
    }
    
    public void UpdateConfiguration(BlockadeSummaryConfiguration particleSummaryConfiguration) {
        _currentParticleSummaryConfiguration = particleSummaryConfiguration;
        _onParticleSummaryUpdated();
    }
}
