/*
 * Checks the page count that BlockadeSummaryDataHelper reports for a recording: a substituted
 * project context hands out a substituted unit of work, the handle resolves to a test recording,
 * and the blockade repository reports a chosen blockade count for that recording.
 */
using NSubstitute;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.Services.Widgets;
using WellaRia.ValueObjects;
using static Domain.Tests.DomainTestData;

namespace Domain.Tests;

/// <summary>The blockade summary widget pages through a recording's blockades.</summary>
public class BlockadeSummaryTests
{
    private readonly IUnitOfWork _uow = Substitute.For<IUnitOfWork>();
    private readonly IProjectItemHandleService _projectItemHandleService = Substitute.For<IProjectItemHandleService>();
    private readonly Recording _recording = Recording();
    private readonly ProjectItemHandle _handle = new(typeof(Recording), 1L);
    private readonly BlockadeSummaryDataHelper _blockadeSummaryDataHelper;

    public BlockadeSummaryTests()
    {
        var projectContext = Substitute.For<IProjectContext>();
        projectContext.CreateUnitOfWork().Returns(_uow);
        // The count stub in the test matches on this recording instance, so the handle has to
        // resolve to this same object.
        _projectItemHandleService.ResolveHandle(_handle, _uow).Returns(_recording);
        _blockadeSummaryDataHelper = new BlockadeSummaryDataHelper(projectContext, _projectItemHandleService);
    }

    /// <summary>
    /// The count is divided into pages of 100 and rounded up, and no blockades still gives one
    /// page: 0 gives 1, 101 gives 2, 250 gives 3.
    /// </summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(99, 1)]
    [InlineData(100, 1)]
    [InlineData(101, 2)]
    [InlineData(250, 3)]
    public void TotalPageCount_HasRoomForEveryBlockadeAndNoEmptyPage(int blockadeCount, int expectedPages)
    {
        _uow.BlockadeRepository.GetBlockadeCountFromRecording(_recording).Returns(blockadeCount);

        // The 100 here is the page size that the expected counts are based on.
        Assert.Equal(expectedPages, _blockadeSummaryDataHelper.GetTotalPageCount(_handle,
            new BlockadeSummaryConfiguration(0, 100, PredicateProperty.BlockadeMagnitude_nA, true)));
    }
}
