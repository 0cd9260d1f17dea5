using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat
{
    /// <summary>
    /// this class is where all the recording details will be stored for an exoid/vcax pair
    /// xml serialization is used to store the files, so you must follow the rules for that
    /// all members should have setters, and classes must have default 
    /// constructors so they can be instantiated and assigned the data in the file.
    /// </summary>
    [ProtoContract]
    public class SaveRecord
    {
        /// <summary>
        /// Two serializers read this type: XmlSerializer matches elements by property name,
        /// protobuf-net by ProtoMember number. Renaming a property breaks existing XML files;
        /// renumbering breaks protobuf data.
        /// </summary>
        [ProtoMember(1)]
        public string SrExperiment { get; set; }

        [ProtoMember(2)]
        public string SrAperture { get; set; }

        [ProtoMember(3)]
        public string SrPartNumber { get; set; }

        [ProtoMember(4)]
        public string SrSampleID { get; set; }

        [ProtoMember(5)]
        public string SrNotes { get; set; }

        [ProtoMember(6)]
        public double SrDilution { get; set; }

        [ProtoMember(7)]
        public double SrPressure { get; set; }

        [ProtoMember(8)]
        public double SrSize { get; set; }

        [ProtoMember(9)]
        public double SrRawConcentration { get; set; }

        [ProtoMember(10)]
        public SaveRecordType SrType { get; set; }

        [ProtoMember(11)]
        public string SrFileName { get; set; }

        [ProtoMember(12)]
        public string SrElectrolyteID { get; set; }

        [ProtoMember(13)]
        public double SrMembraneCharge { get; set; }

        /// <summary>
        /// Start the measurement. 
        /// </summary>
        [ProtoMember(20)]
        public DateTime SrRecordTime { get; set; }

        [ProtoMember(30)]
        public int SrBandwidthFilter { get; set; }

        [ProtoMember(40)]
        public bool SrBandwidthFilterOn { get; set; }

        [ProtoMember(50)]
        public string OperatorID { get; set; }

        [ProtoMember(60)]
        public string OperatorName { get; set; }

        [ProtoMember(70)]
        public Guid SrGuid { get; set; }

        [ProtoMember(80)]
        public int Gain { get; set; }

        [ProtoMember(90)]
        public string RawFile { get; set; }

        [ProtoMember(100)]
        public string DeviceID { get; set; }

        [ProtoMember(110)]
        public DeviceType DeviceType { get; set; }

        [ProtoMember(120)]
        public double AnalysisVolume { get; set; }

        [ProtoMember(130)]
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// CFRangeMin and CFRangeMax are stored independently; no ordering between them is enforced
        /// here.
        /// </summary>
        [ProtoMember(135)]
        public int CFRangeMin { get; set; }

        [ProtoMember(145)]
        public int CFRangeMax { get; set; }

        [ProtoMember(155)]
        public bool PressureModule { get; set; }

        /// <summary>
        /// A null list is left out of both formats.
        /// </summary>
        [ProtoMember(165)]
        public List<string> Warnings { get; set; }

        [ProtoMember(175)]
        public double SrParticleCharge { get; set; }

        /// <summary>
        /// An element missing from an XML file leaves its property at the type default (0, false,
        /// null), since XmlSerializer assigns only what it finds.
        /// </summary>
        [ProtoMember(180)]
        public bool PressureIsPa { get; set; }
    }
}
