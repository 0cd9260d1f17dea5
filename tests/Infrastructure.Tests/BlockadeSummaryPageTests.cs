/*
 * Checks that the blockade summary helper pages, orders and names blockades the same way for a
 * recording and for a calibrated measurement built on it.
 */
using IdsInfrastructure.Services.ProjectItems;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.Widgets;

namespace Infrastructure.Tests;

/// <summary>The blockade summary widget's pages: paging, ordering and each row's recording.</summary>
public class BlockadeSummaryPageTests : IDisposable
{
    private readonly TestProject _project = new();

    public void Dispose() => _project.Dispose();

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SecondPageByDescendingMagnitudeNamesTheRecordingOfEachBlockade(bool calibratedMeasurement)
    {
        var recording = _project.CreateWithRecording();
        var handles = new ProjectItemHandleService(_project.Context);
        var handle = calibratedMeasurement
            ? handles.CreateHandle(_project.AddCalibratedMeasurement(recording))
            : handles.CreateHandle(recording);
        var helper = new BlockadeSummaryDataHelper(_project.Context, handles);
        // This asks for page 1, with two rows per page, sorted by magnitude with false as the last
        // argument. The four test blockades fill two pages. The page comes back as 2.0 then 1.0,
        // so the sort is descending and the page index counts from zero.
        var configuration = new BlockadeSummaryConfiguration(1, 2, PredicateProperty.BlockadeMagnitude_nA, false);

        var page = helper.GetBlockadeSummaryPage(handle, configuration).ToList();

        Assert.Equal(2, helper.GetTotalPageCount(handle, configuration));
        Assert.Equal([2.0, 1.0], page.Select(b => b.BlockadeMagnitude_nA));
        Assert.All(page, b => Assert.Equal("R1", b.RecordingName));
    }
}
