/*
 * Protobuf contract for one analyte, held in AssistantStateRecord's sample and calibration lists.
 * It stores notes, sample ID, batch, electrolyte, dilution, concentration, diameter, pore
 * settings, a range, and a Guid that identifies the record.
 */
using System;
using System.Xml.Serialization;
using ProtoBuf;


namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class AnalyteRecord
    {
        [ProtoMember(5)]
        public string Notes { get; set; }

        [ProtoMember(15)]
        public string SampleID { get; set; }

        [ProtoMember(25)]
        public string Electrolyte { get; set; }

        [ProtoMember(35)]
        public double Dilution { get; set; }

        [ProtoMember(45)]
        public string Batch { get; set; }

        [ProtoMember(55)]
        public PoreSettings Pore { get; set; }

        [ProtoMember(65)]
        public Guid AnalyteRecordId { get; set; }

        [ProtoMember(75)]
        public bool ValidandUpdated { get; set; }

        /// <summary>
        /// Has no ProtoMember, so it is never serialized, and a loaded record does not carry the
        /// value it had when saved.
        /// </summary>
        public bool LoadedFromTemplate { get; set; }

        [ProtoMember(85)]
        public double Concentration { get; set; }

        [ProtoMember(95)]
        public double Diameter { get; set; }

        [ProtoMember(105)]
        public string QevNumber { get; set; }

        [ProtoMember(115)]
        public int RangeMin { get; set; }

        [ProtoMember(125)]
        public int RangeMax { get; set; }
    }
}
