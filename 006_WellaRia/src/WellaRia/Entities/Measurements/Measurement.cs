/*
 * Models a measurement as a domain entity: the constructor fixes its acquisition and calibration
 * settings, a private list tracks which recordings belong to it, and another private list collects
 * domain events. AddRecording and RemoveRecording match recordings by Id and throw
 * InvalidOperationException when the membership check fails. Events stay in the list until
 * ClearDomainEvents runs, so a publisher reads DomainEvents first and clears afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRia.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Entities.Measurements;

public class Measurement : IProjectItem, IDomainEventContainer
{
    /// <summary>
    /// Pending events in the order they were added; DomainEvents wraps this same list, so a view
    /// taken earlier shows later additions and is empty after ClearDomainEvents.
    /// </summary>
    private List<IDomainEvent> _domainEvents = [];

    private List<Recording> Recordings { get; set; } = [];
    private List<CalibratedMeasurement> CalibratedMeasurements { get; set; } = [];

    /// <summary>
    /// Protected, so code outside the type hierarchy must pass every setting through the public
    /// constructor.
    /// </summary>
    protected Measurement()
    {
    }

    public CalibrationType CalibrationType { get; private set; }
    public RecordingType RecordingType { get; protected set; }
    public string MeasurementName { get; set; }
    public long Id { get; protected set; }
    public ElectrolyteType ElectrolyteType { get; private set; }
    public string ElectrolyteName { get; private set; }
    public double? RawConcentration_pPerMl { get; private set; }
    public double DilutionFactor { get; private set; }
    public string NanoporeId { get; private set; }
    public string DeviceType { get; private set; }
    public uint SampleFrequency_Hz { get; private set; }
    public float Stretch_mm { get; private set; }
    public double? NanoporeZeta_mV { get; private set; }
    public double? CalibrationParticleZetaMean_mV { get; private set; }

    public IReadOnlyList<IDomainEvent> DomainEvents => _domainEvents.AsReadOnly();
    
    public Measurement(RecordingType recordingType,
        CalibrationType calibrationType,
        string measurementName,
        ElectrolyteType electrolyteType,
        string? electrolyteName,
        double? rawConcentration_pPerMl,
        double dilutionFactor,
        string nanoporeId,
        string deviceType,
        uint sampleFrequency_Hz,
        float stretch_mm,
        double? nanoporeZeta_mV,
        double? calibrationParticleZetaMean_mV)
    {
        CalibrationType = calibrationType;
        RecordingType = recordingType;
        MeasurementName = measurementName;
        ElectrolyteType = electrolyteType;
        ElectrolyteName = electrolyteName;
        RawConcentration_pPerMl = rawConcentration_pPerMl;
        DilutionFactor = dilutionFactor;
        NanoporeId = nanoporeId;
        DeviceType = deviceType;
        SampleFrequency_Hz = sampleFrequency_Hz;
        Stretch_mm = stretch_mm;
        NanoporeZeta_mV = nanoporeZeta_mV;
        CalibrationParticleZetaMean_mV = calibrationParticleZetaMean_mV;
    }
    
    public void Accept(IProjectItemOperationVisitor visitor)
    {
        // Double dispatch: the visitor's overload for Measurement runs.
        visitor.Visit(this);
    }
    
    public IProjectItemSummary Accept(IProjectItemSummaryVisitor visitor)
    {
        // A measurement provides no summary; any summary visitor gets NotSupportedException.
        throw new NotSupportedException();
    }
    
    public void AddRecording(Recording recording)
    {
        // Membership is by Id, not reference: a different Recording object carrying an Id already
        // in the list is rejected.
        if (Recordings.Any(r => r.Id == recording.Id))
            throw new InvalidOperationException(
                $"Recording \"{recording.SampleName}\" is already associated with \"{MeasurementName}\"");

        Recordings.Add(recording);
    }

    public void RemoveRecording(Recording recording)
    {
        if (!Recordings.Any(r => r.Id == recording.Id))
            throw new InvalidOperationException(
                $"Recording \"{recording.SampleName}\" is not associated with \"{MeasurementName}\"");

        // RemoveAll drops every entry with the matching Id, not just the first.
        Recordings.RemoveAll(r => r.Id == recording.Id);
    }
    
    public void AddDomainEvent(IDomainEvent domainEvent)
    {
        _domainEvents.Add(domainEvent);
    }

    public void ClearDomainEvents()
    {
        _domainEvents.Clear();
    }
}
