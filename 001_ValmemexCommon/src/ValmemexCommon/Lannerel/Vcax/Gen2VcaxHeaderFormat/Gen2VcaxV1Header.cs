/*
 * Defines the protobuf-net contract for the Gen2 V1 header and a helper that builds one. The
 * header is an ExoidSettings subtype that is serialized through the ProtoInclude on ExoidSettings,
 * with its Gen2-only values nested under tag 100. CreateHeader derives the inherited Exoid fields
 * from the Gen2 values.
 */
using ProtoBuf;

using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;

using System;

namespace ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat
{
    /// <summary>
    /// Tags 111 to 119 identify the fields in stored headers, so renumbering one would stop
    /// existing files from reading that field back.
    /// </summary>
    [ProtoContract]
    public class Gen2Settings
    {
        #region Gen 2 settings:
        #region Firmware:
        [ProtoMember(111)]
        public String FirmwareVersion { get; set; }
        [ProtoMember(112)]
        public String ProductId { get; set; }
        #endregion Firmware:

        #region Bias settings:
        [ProtoMember(113)]
        public float SetVoltage_mV { get; set; }
        #endregion Bias settings:

        #region Settings:
        [ProtoMember(114)]
        public UInt32 SampleRate_kHz { get; set; }
        [ProtoMember(115)]
        public Int32 CurrentRange_nA { get; set; }
        #endregion Settings:

        #region Software:
        [ProtoMember(116)]
        public String ControlSuiteVersion { get; set; }
        #endregion Software:

        #region Ambient:
        [ProtoMember(117)]
        public float InternalTemperatureAtStart_C { get; set; }
        [ProtoMember(118)]
        public float ApsPressure_Pa { get; set; }
        [ProtoMember(119)]
        public bool LidClosed { get; set; }
        #endregion Ambient:
        #endregion Gen 2 settings:
    }

    [ProtoContract]
    public class Gen2VcaxV1Header : ExoidSettings
    {
        public Gen2VcaxV1Header() : base() { }

        /// <summary>
        /// Copies the base fields by reference through the ExoidSettings copy constructor.
        /// </summary>
        public Gen2VcaxV1Header(ExoidSettings baseSettings)
            : base(baseSettings)
        { }

        /// <summary>
        /// Tag 100 lives inside the subtype's own message, so it does not clash with the
        /// ExoidSettings tags.
        /// </summary>
        [ProtoMember(100)]
        public Gen2Settings Gen2SpecificSettings { get; set; }
    }

    public static class Gen2VcaxV1HeaderHelper {
        /// <summary>
        /// Carries the four builder values that land in the Exoid part of the header rather than in
        /// Gen2Settings.
        /// </summary>
        public class RelevantExoidSettings
        {
            public String VcaSerialNumber { get; set; }
            public String VcaFirmware { get; set; }

            public int InputFilter { get; set; }
            public int BackgroundSampleRate { get; set; }
        }

        public static Gen2VcaxV1Header CreateHeader(Gen2Settings gen2Settings, RelevantExoidSettings exoidSettings)
        {
            // Need to populate some fields such that we get a new exoid-v2 compatible header with some additional data
            ApsSettings apsSettings = new ApsSettings
            {
                AppliedPressure = (int)gen2Settings.ApsPressure_Pa
            };
            // AppliedPressure above truncates, e.g. 101325.7 Pa becomes 101325; AppliedStretch is
            // fixed at 38 whatever the input.
            DeltaSettings deltaSettings = new DeltaSettings
            {
                AppliedStretch = 38
            };
            // Background range and value are fixed at 0 and SignalCurrRange at 10. ClampVoltage
            // truncates the float millivolts, e.g. 120.9 to 120, and SampleRate converts the
            // unsigned kHz value to int.
            VcaSettings vcaSettings = new VcaSettings
            {
                BackgroundCurrRange = 0,
                BackgroundCurrValue = 0,

                BackgroundSampleRate = exoidSettings.BackgroundSampleRate,
                ClampVoltage = (int)gen2Settings.SetVoltage_mV,
                InputFilter = exoidSettings.InputFilter,
                SampleRate = (int)gen2Settings.SampleRate_kHz,
                SignalCurrRange = 10
            };
            // The APS serial number, the calibration and VcaSettingsV1 are left null.
            ExoidSettings newExoidSettings = new ExoidSettings(null, apsSettings, deltaSettings, null, exoidSettings.VcaFirmware, exoidSettings.VcaSerialNumber, vcaSettings, null);

            // gen2Settings is attached by reference, so later changes to the caller's object show
            // up in the header.
            return new Gen2VcaxV1Header(newExoidSettings)
            {
                Gen2SpecificSettings = gen2Settings
            };
        }
    }
}
