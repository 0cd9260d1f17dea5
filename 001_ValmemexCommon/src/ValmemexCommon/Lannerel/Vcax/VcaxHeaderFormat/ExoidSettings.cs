/*
 * Protobuf contract for the Exoid header: serial numbers, firmware, and nested APS, delta and VCA
 * settings and calibration. The ProtoInclude lets a serialized Gen2VcaxV1Header round-trip as its
 * subtype when it is read as ExoidSettings.
 */
using ProtoBuf;
using System;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    [ProtoInclude(200, typeof(Gen2VcaxHeaderFormat.Gen2VcaxV1Header))]
    public class ExoidSettings
    {
        public ExoidSettings() : base() { }

        /// <summary>
        /// Shallow copy: the nested settings objects are shared with other rather than cloned, so a
        /// change made through either header shows in both.
        /// </summary>
        public ExoidSettings(ExoidSettings other)
        {
            ApsSerialNumber = other.ApsSerialNumber;
            ApsSettings = other.ApsSettings;
            DeltaSettings = other.DeltaSettings;
            VcaCalibration = other.VcaCalibration;
            VcaFirmware = other.VcaFirmware;
            VcaSerialNumber = other.VcaSerialNumber;
            VcaSettings = other.VcaSettings;
            VcaSettingsV1 = other.VcaSettingsV1;
        }

        /// <summary>
        /// The arguments map one to one onto the properties; CreateHeader passes null for the APS
        /// serial number, the calibration and VcaSettingsV1.
        /// </summary>
        public ExoidSettings(string apsSerialNumber, ApsSettings apsSettings, DeltaSettings deltaSettings, VcaCalibration vcaCalibration, string vcaFirmware, string vcaSerialNumber, VcaSettings vcaSettings, VcaSettingsV1 vcaSettingsV1)
        {
            ApsSerialNumber = apsSerialNumber;
            ApsSettings = apsSettings;
            DeltaSettings = deltaSettings;
            VcaCalibration = vcaCalibration;
            VcaFirmware = vcaFirmware;
            VcaSerialNumber = vcaSerialNumber;
            VcaSettings = vcaSettings;
            VcaSettingsV1 = vcaSettingsV1;
        }

        /// <summary>
        /// The tags are not in declaration order; the wire format depends only on the numbers,
        /// which must stay unique and distinct from the include tag 200.
        /// </summary>
        [ProtoMember(20)]
        public String ApsSerialNumber { get; set; }

        [ProtoMember(10)]
        public ApsSettings ApsSettings { get; set; }

        [ProtoMember(15)]
        public DeltaSettings DeltaSettings { get; set; }

        [ProtoMember(50)]
        public VcaCalibration VcaCalibration { get; set; }

        [ProtoMember(55)]
        public String VcaFirmware { get; set; }

        [ProtoMember(40)]
        public String VcaSerialNumber { get; set; }

        [ProtoMember(30)]
        public VcaSettings VcaSettings { get; set; }

        [ProtoMember(31)]
        public VcaSettingsV1 VcaSettingsV1 { get; set; }
    }
}
