/*
 * Checks how filter clauses limit the blockades and particles the repositories count. Recording
 * filters are set or replaced on the recording and counted through the blockade repository in the
 * same unit of work. A calibrated measurement filter must give the same result in the particle
 * count and the blockade count. A committed recording filter must come back and apply when read in
 * a new unit of work. _matches recomputes each blockade's value so the two-clause case can work
 * out its expected count.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;

namespace Infrastructure.Tests;

/// <summary>
/// Each filter rule (property, operation, operand) applied by the blockade queries. The four blockades of the test
/// recording hold the values 1..4 times a step of each property; the operand is the second blockade's value or,
/// where the value is not exact in binary, lies between the second and third.
/// </summary>
public class FilterTests : IDisposable
{
    private readonly TestProject _project = new();

    public void Dispose() => _project.Dispose();

    /// <summary>
    /// For example, the baseline values are 10 to 13, and GreaterThan 11 keeps 12 and 13, giving 2.
    /// </summary>
    [Theory]
    [InlineData(PredicateProperty.BlockadeBaseline_nA, PredicateOperationType.GreaterThan, 11, 2)]
    [InlineData(PredicateProperty.ParticleBlockadeAverageNoise_nA, PredicateOperationType.GreaterThanOrEqual, 0.5, 3)]
    [InlineData(PredicateProperty.BlockadeMagnitude_nA, PredicateOperationType.LessThan, 2, 1)]
    [InlineData(PredicateProperty.ParticleStartTime_s, PredicateOperationType.LessThanOrEqual, 2, 2)]
    [InlineData(PredicateProperty.ParticleDwellTime_ms, PredicateOperationType.GreaterThanOrEqual, 2, 3)]
    [InlineData(PredicateProperty.ParticleFWHM_ms, PredicateOperationType.LessThan, 1.2, 2)]
    [InlineData(PredicateProperty.ParticleFWQM_ms, PredicateOperationType.GreaterThan, 2, 2)]
    public void RecordingFilterKeepsTheBlockadesMatchingEveryClause(PredicateProperty property,
        PredicateOperationType operation, double operand, int expectedCount)
    {
        var recording = _project.CreateWithRecording();
        using var uow = _project.Context.CreateUnitOfWork();
        // There are four blockades before any filter, so each expected count is out of four.
        Assert.Equal(4, uow.BlockadeRepository.GetBlockadeCountFromRecording(recording));

        // The filter set on the entity the unit of work tracks applies to the next count without a
        // commit.
        recording.CreateFilter([new RecordingFilterClause(property, operation, operand)]);
        Assert.Equal(expectedCount, uow.BlockadeRepository.GetBlockadeCountFromRecording(recording));

        // A second clause narrows the result: both must hold.
        recording.Filter!.UpdateClauses([new RecordingFilterClause(property, operation, operand),
            new RecordingFilterClause(PredicateProperty.BlockadeMagnitude_nA, PredicateOperationType.LessThan, 4)]);
        // The extra clause removes only blockade 4 (magnitude 4), and only when the first clause
        // kept it. For example, baseline GreaterThan 11 keeps blockades 3 and 4, so the count
        // falls from 2 to 1.
        Assert.Equal(expectedCount - (_matches(property, operation, operand, 4) ? 1 : 0),
            uow.BlockadeRepository.GetBlockadeCountFromRecording(recording));
    }

    /// <summary>
    /// The particle diameters are 100 to 400 nm and the charges -10 to -40 mV. So LessThanOrEqual
    /// 200 keeps 100 and 200, and LessThan -20 keeps -30 and -40.
    /// </summary>
    [Theory]
    [InlineData(PredicateProperty.ParticleDiameter_nM, PredicateOperationType.LessThanOrEqual, 200, 2)]
    [InlineData(PredicateProperty.ParticleVolume_nMCubed, PredicateOperationType.GreaterThan, 2500, 2)]
    [InlineData(PredicateProperty.ParticleCharge_mV, PredicateOperationType.LessThan, -20, 2)]
    public void CalibratedMeasurementFilterKeepsTheParticlesMatchingTheClause(PredicateProperty property,
        PredicateOperationType operation, double operand, int expectedCount)
    {
        var calibratedMeasurement = _project.AddCalibratedMeasurement(_project.CreateWithRecording());
        using var uow = _project.Context.CreateUnitOfWork();
        // The measurement is re-read in this unit of work so that SetFilter changes an entity it
        // tracks.
        calibratedMeasurement = uow.CalibratedMeasurementRepository.Get(calibratedMeasurement.Id);
        Assert.Equal(4, uow.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibratedMeasurement));

        calibratedMeasurement.SetFilter([new CalibratedMeasurementFilterClause(property, operation, operand)]);
        Assert.Equal(expectedCount, uow.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibratedMeasurement));
        // Under the same filter, the blockade count must equal the particle count.
        Assert.Equal(expectedCount, uow.BlockadeRepository.GetBlockadeCountFromCalibratedMeasurement(calibratedMeasurement));
    }

    [Fact]
    public void SavedRecordingFilterIsAppliedWhenTheRecordingIsReadAgain()
    {
        var recording = _project.CreateWithRecording();
        using (var uow = _project.Context.CreateUnitOfWork())
        {
            uow.RecordingRepository.Get(recording.Id).CreateFilter(
                [new RecordingFilterClause(PredicateProperty.BlockadeMagnitude_nA, PredicateOperationType.GreaterThan, 1)]);
            // The commit persists the filter so that a separate unit of work can read it.
            uow.Commit();
        }

        using var reading = _project.Context.CreateUnitOfWork();
        var reread = reading.RecordingRepository.Get(recording.Id);
        Assert.Single(reread.Filter!.UserDefinedClauses);
        // Magnitudes 2, 3 and 4 are above 1, giving 3.
        Assert.Equal(3, reading.BlockadeRepository.GetBlockadeCountFromRecording(reread));
    }

    // Whether blockade i (1..4) of the test recording matches the clause.
    private static bool _matches(PredicateProperty property, PredicateOperationType operation, double operand, int i)
    {
        // The values mirror the test data: for example, blockade 2's noise is 0.5 and blockade 4's
        // FWQM is 3. Any property not listed takes the blockade's index as its value.
        double value = property switch
        {
            PredicateProperty.BlockadeBaseline_nA => 9 + i,
            PredicateProperty.ParticleBlockadeAverageNoise_nA => i / 4.0,
            PredicateProperty.ParticleFWHM_ms => i / 2.0,
            PredicateProperty.ParticleFWQM_ms => 0.75 * i,
            _ => i
        };
        // Any operation not listed is treated as LessThanOrEqual, which covers the four operations
        // the theory data uses.
        return operation switch
        {
            PredicateOperationType.GreaterThan => value > operand,
            PredicateOperationType.GreaterThanOrEqual => value >= operand,
            PredicateOperationType.LessThan => value < operand,
            _ => value <= operand
        };
    }
}
