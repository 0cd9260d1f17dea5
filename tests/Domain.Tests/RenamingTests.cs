/*
 * Checks renaming through the rename operation that a project item takes via Accept. A calibrated
 * measurement takes a valid name and records one ProjectItemEditedEvent; an invalid name throws
 * and leaves the old name in place. Recordings refuse the operation. The operation is made both
 * through ProjectItemOperationFactory and directly.
 */
using Domain.Services.DomainEvents;
using GUI.ViewModels.DialogWindows;
using NSubstitute;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using static Domain.Tests.DomainTestData;

namespace Domain.Tests;

/// <summary>Renaming measurements and calibrated measurements, and the naming rules.</summary>
public class RenamingTests
{
    private static CalibratedMeasurement _calibratedMeasurement()
        => new(Measurement(RecordingType.Calibration, CalibrationType.SizeAndConcentration),
            Measurement(RecordingType.Sample, CalibrationType.SizeAndConcentration), "Old name", CalibrationType.SizeAndConcentration);

    [Fact]
    public void Rename_GivesTheCalibratedMeasurementTheNewNameAndRaisesAnEditedEvent()
    {
        var calibratedMeasurement = _calibratedMeasurement();
        var rename = new ProjectItemOperationFactory(Substitute.For<IDomainEventPublisher>())
            .CreateRenameOperation(new UserDefinedRenamingConfiguration("New name"));

        Assert.True(rename.ProjectItemSupported(calibratedMeasurement));
        calibratedMeasurement.Accept(rename);

        Assert.Equal("New name", calibratedMeasurement.Name);
        Assert.IsType<ProjectItemEditedEvent>(Assert.Single(calibratedMeasurement.DomainEvents));
    }

    /// <summary>
    /// Empty, blank, a slash, a trailing dot and a trailing space are each refused by the validity
    /// service, give the configuration a validation message, and make Accept throw.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("   ")]
    [InlineData("a/b")]
    [InlineData("name.")]
    [InlineData("name ")]
    public void Rename_RefusesEmptyNamesAndInvalidCharacters(string newName)
    {
        var calibratedMeasurement = _calibratedMeasurement();
        var configuration = new UserDefinedRenamingConfiguration(newName);

        Assert.False(RenamingValidityService.ItemNameIsValid(newName));
        Assert.NotNull(configuration.ValidationMessage);
        Assert.Throws<InvalidOperationException>(() => calibratedMeasurement.Accept(new RenameProjectItemOperation(configuration)));
        Assert.Equal("Old name", calibratedMeasurement.Name);
    }

    [Fact]
    public void Rename_IsNotOfferedForRecordings()
    {
        var rename = new RenameProjectItemOperation(new UserDefinedRenamingConfiguration("New name"));

        // The operation reports recordings as unsupported, and Accept on a recording throws.
        Assert.False(rename.ProjectItemSupported(Recording()));
        Assert.Throws<InvalidOperationException>(() => Recording().Accept(rename));
    }
}
