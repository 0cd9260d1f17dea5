/*
 * Holds a recording's metadata: device, electrolyte, calibration values, pressure, bias, stretch
 * and sampling rate. It also holds an optional filter and a list of pending domain events. The
 * display methods turn stored pressure and bias into signed values for showing, and GetDisplayName
 * builds a label from them. HasMatchingElectrolyte decides whether two recordings used the same
 * electrolyte. CreateFilter and DeleteFilter must alternate: a new filter can be created only when
 * none exists.
 */
using WellaRia.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using ValmemexCommon.Lannerel.RecordingDetails;
using RecordingDetailsXmlFormat = ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace WellaRia.Entities.Recordings;

public class Recording : IProjectItem, IDomainEventContainer
{
    private List<IDomainEvent> _domainEvents = new();

    private List<Measurement> Measurements { get; set; } = new();
    public string ElectrolyteName { get; set; } = string.Empty;
    public string InvestigationId { get; set; } = string.Empty;
    public string DeviceId { get; private set; } = string.Empty;
    public string DeviceType { get; protected set; } = string.Empty;
    public string SampleName { get; set; } = string.Empty;
    public string NanoporeId { get; set; } = string.Empty;

    protected Recording() { }

    public Recording(ulong projectId, RecordingType recordingType, string electrolyteName, string investigationId, string deviceId, string deviceType, string sampleName, double calibrationParticleDiameter, double calibrationRawConcentration_pPerMl, double dilutionFactor, string nanoporeId, int recordingPressure, int recordingBias, float recordingStretch, uint sampleFrequency_Hz, ElectrolyteType electrolyteType, DateTime? recordingTimestamp)
    {
        ProjectId = projectId;
        RecordingType = recordingType;
        ElectrolyteType = electrolyteType;
        ElectrolyteName = electrolyteName;
        InvestigationId = investigationId;
        DeviceId = deviceId;
        DeviceType = deviceType;
        SampleName = sampleName;
        CalibrationParticleDiameter_nm = calibrationParticleDiameter;
        // A NaN concentration is stored as 0.0, so later arithmetic never sees NaN from this
        // argument.
        CalibrationRawConcentration_pPerMl = double.IsNaN(calibrationRawConcentration_pPerMl) ? 0.0 : calibrationRawConcentration_pPerMl;
        DilutionFactor = dilutionFactor;
        NanoporeId = nanoporeId;
        RecordingPressure = recordingPressure;
        RecordingBias = recordingBias;
        RecordingStretch = recordingStretch;
        SampleFrequency_Hz = sampleFrequency_Hz;
        RecordingTimestamp = recordingTimestamp;
    }

    public long Id { get; protected set; }
    public ElectrolyteType ElectrolyteType { get; set; }
    public RecordingType RecordingType { get; set; }
    public double CalibrationParticleDiameter_nm { get; set; }
    public double CalibrationRawConcentration_pPerMl { get; set; }
    public double DilutionFactor { get; set; }
    public double? AverageSignal_nA { get; set; }
    public double? RecordingDuration_Seconds { get; set; }

    public int RecordingPressure { get; protected set; }

    public int RecordingBias { get; protected set; }

    public float RecordingStretch { get; protected set; }

    public uint SampleFrequency_Hz { get; protected set; }

    public DateTime? RecordingTimestamp { get; protected set; }

    /// <summary>
    /// Stays null until SetDisplayOrder is called.
    /// </summary>
    public int? DisplayOrder { get; private set; }
    public ulong ProjectId { get; private set; }
    public IReadOnlyList<IDomainEvent> DomainEvents => _domainEvents.AsReadOnly();
    public RecordingFilter? Filter { get; private set; }

    public void Accept(IProjectItemOperationVisitor visitor)
    {
        visitor.Visit(this);
    }

    public IProjectItemSummary Accept(IProjectItemSummaryVisitor visitor)
    {
        // A visitor result that is not an IProjectItemSummary throws InvalidCastException.
        return (IProjectItemSummary)visitor.Visit(this);
    }

    public void AddDomainEvent(IDomainEvent domainEvent)
    {
        _domainEvents.Add(domainEvent);
    }

    public void ClearDomainEvents()
    {
        _domainEvents.Clear();
    }

    public int GetDisplayPressure_Pa()
    {
        // DeviceType is compared with the enum member's name text. For MiniExtended250 the stored
        // pressure is negated, so 500 shows as -500; any other device shows it unchanged.
        return DeviceType == RecordingDetailsXmlFormat.DeviceType.MiniExtended250.ToString()
            ? -RecordingPressure
            : RecordingPressure;
    }

    public int GetDisplayBias_mV()
    {
        // Bias is always negated for display, so a stored -100 shows as 100.
        return -RecordingBias;
    }

    public string GetDisplayName()
    {
        // Example: pressure 500 on a MiniExtended250, bias -100 and sample "S1" give "-500Pa 100mV
        // S1".
        return $"{GetDisplayPressure_Pa()}Pa {GetDisplayBias_mV()}mV {SampleName}";
    }

    public bool HasMatchingElectrolyte(Recording other)
    {
        // Recordings with different electrolyte types never match.
        if (ElectrolyteType != other.ElectrolyteType)
            return false;

        // For any type other than Custom, equal types are enough and the names are ignored.
        if (ElectrolyteType != ElectrolyteType.Custom)
            return true;

        // Custom electrolytes compare names trimmed and case-insensitively, so " NaCl " matches
        // "nacl". A null name counts as empty.
        return string.Equals(
            NormaliseElectrolyteName(ElectrolyteName),
            NormaliseElectrolyteName(other.ElectrolyteName),
            StringComparison.OrdinalIgnoreCase);
    }

    private static string NormaliseElectrolyteName(string? electrolyteName)
    {
        return electrolyteName?.Trim() ?? string.Empty;
    }

    public void SetDisplayOrder(int displayOrder)
    {
        DisplayOrder = displayOrder;
    }

    public void DeleteFilter()
    {
        // Deleting a filter when none exists throws rather than doing nothing.
        if (Filter == null)
            throw new InvalidOperationException($"{SampleName} does not have a filter");

        Filter = null!;
    }

    public void CreateFilter(List<RecordingFilterClause> clauses)
    {
        // The empty-list check runs first, so an empty list throws ArgumentException even when a
        // filter already exists. Replacing a filter needs DeleteFilter first.
        if (clauses.Count == 0) throw new ArgumentException("Cannot create filter with an empty list of clauses");

        if (Filter != null)
            throw new InvalidOperationException(
                SampleName + " already has a filter. Please delete the existing filter before creating a new one.");

        Filter = new RecordingFilter(clauses);
    }
}
