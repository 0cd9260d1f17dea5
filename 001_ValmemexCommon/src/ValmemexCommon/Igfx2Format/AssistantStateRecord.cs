/*
 * Protobuf contract storing an assistant's working state: file names, applied voltage, reference
 * resistance, calibration sets, measurement and analyte lists, and the current measurement and
 * recording indices. protobuf-net matches each member by its tag number, not by its name or
 * position, so tags must stay fixed for stored data to load.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;


namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class AssistantStateRecord
    {
        [ProtoMember(5)] public string ArchiveFileName;

        [ProtoMember(10)] public double _appliedVoltage;

        [ProtoMember(15)] public List<CalibrationSet> _calibrationSets;

        [ProtoMember(20)] public int _currentMeasurementIndex;

        [ProtoMember(25)] public int _currentRecordingIndex;

        [ProtoMember(30)] public string _investigation;

        [ProtoMember(35)] public List<Measurement> _measurementList;

        [ProtoMember(55)] public string _rawfileName;

        [ProtoMember(60)] public string _recordingNotes;

        [ProtoMember(65)] public double _referenceResistance;

        [ProtoMember(70)] public double _v1;

        [ProtoMember(75)] public List<AnalyteRecord> _sampleList;

        [ProtoMember(80)] public List<AnalyteRecord> _calibrationList;

        [ProtoMember(115)] public AssistantType Assistant { get; set; }

        [ProtoMember(85)] public string _nanopore;

        /// <summary>
        /// protobuf-net also serializes private fields marked with ProtoMember, so these four are
        /// saved and loaded along with the public ones.
        /// </summary>
        [ProtoMember(95)] private PoreSettings _currentPore;

        [ProtoMember(105)] private String _electrolyte;

        [ProtoMember(110)] private List<double> _pressures;

        [ProtoMember(120)] private float _stretch;
    }
}
