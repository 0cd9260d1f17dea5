/*
 * Protobuf-net contract for one set of detected events: the blockade list, filters, statistics,
 * histogram bin sizes, calibration factors and flags, names, the sample record and a Guid. The
 * type refers to itself through DeCalibrationFile and DeCalibrationFiles, so records nest.
 * Protobuf-net writes nested records by value, so a record shared by two parents is stored twice
 * and reads back as two separate objects.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class DetectedEventRecord
    {
        [ProtoMember(1)]
        public double DeSizeHistogramBinSize;

        [ProtoMember(2)]
        public double DeDurationHistogramBinSize;

        [ProtoMember(3)]
        public double DeFwhmHistogramBinSize;

        [ProtoMember(20)]
        public DetectedEventRecord DeCalibrationFile;

        [ProtoMember(19)]
        public bool DeCalibrated;

        /// <summary>
        /// When tag 40 is absent, the list stays null on read, and in the same way
        /// DeChargeHistogramBinSize stays 0.
        /// </summary>
        [ProtoMember(40, IsRequired = false)]
        public List<DetectedEventRecord> DeCalibrationFiles;

        [ProtoMember(7)]
        public double DeConcentration;

        [ProtoMember(6)]
        public double DeConcentrationCalibrationFactor;

        /// <summary>
        /// Each blockade becomes one nested message under tag 13. An empty list writes nothing, so
        /// it reads back as null rather than empty.
        /// </summary>
        [ProtoMember(13)]
        public List<Blockade> DeData;

        [ProtoMember(16)]
        public string DeDescription;

        [ProtoMember(18)]
        public string DeFileName;

        [ProtoMember(9)]
        public bool DeFilterInverted;

        [ProtoMember(10)]
        public bool DeFilterOn;

        [ProtoMember(8)]
        public List<BlockadeFilter> DeFilters;

        [ProtoMember(15)]
        public string DeLabel;

        [ProtoMember(4)]
        public bool DeModified;

        [ProtoMember(12)]
        public string DeName;

        [ProtoMember(17)]
        public bool DePlot;

        [ProtoMember(11)]
        public SaveRecord DeSampleRecord;

        [ProtoMember(5)]
        public double DeSizeCalibrationFactor;

        [ProtoMember(14)]
        public BlockadeStats DeStatistics;

        [ProtoMember(21)]
        public bool DeUseVolumeForSize;

        [ProtoMember(30)]
        public Guid DeID;

        [ProtoMember(50, IsRequired = false)]
        public double DeChargeHistogramBinSize;
    }
}
