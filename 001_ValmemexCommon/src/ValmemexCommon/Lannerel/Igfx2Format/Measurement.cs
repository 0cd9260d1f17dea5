/*
 * Protobuf-net contract for one measurement: identifying Guids, batch, aperture, electrolyte and
 * sample strings, replicate, dilution, notes, a range, calibration sets, and recordings with a
 * current recording and index.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class Measurement
    {
        [ProtoMember(1)]
        public string MeasurementType;

        [ProtoMember(2)]
        public AnalyteRecord Record;

        [ProtoMember(5)]
        public string Batch;

        [ProtoMember(10)]
        public string Aperture;

        [ProtoMember(15)]
        public string ApertureType;

        [ProtoMember(20)]
        public string SampleID;

        [ProtoMember(22)]
        public int Replicate;

        [ProtoMember(25)]
        public List<CalibrationSet> CalibrationSets;

        [ProtoMember(30)]
        public bool Completed;

        /// <summary>
        /// CurrentRecording is serialized as its own copy, separate from any equal element of
        /// Recordings. After reading they are distinct objects, so a change to one does not reach
        /// the other.
        /// </summary>
        [ProtoMember(35)]
        public Recording CurrentRecording;

        [ProtoMember(40)]
        public int CurrentRecordingIndex;

        [ProtoMember(45)]
        public double Dilution;

        [ProtoMember(50)]
        public string ElectrolyteID;

        [ProtoMember(55)]
        public string Label;

        [ProtoMember(60)]
        public List<Recording> Recordings;

        [ProtoMember(70)]
        public Guid ID;

        [ProtoMember(80)]
        public Guid ReplicateGroup;

        [ProtoMember(90)]
        public Guid AnalyteID;

        [ProtoMember(100)]
        public string Notes;

        [ProtoMember(115)]
        public int RangeMin;

        [ProtoMember(125)]
        public int RangeMax;
    }
}
