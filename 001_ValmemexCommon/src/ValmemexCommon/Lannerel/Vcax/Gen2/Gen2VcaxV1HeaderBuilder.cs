/*
 * Collects Gen2 header values one property at a time and turns them into a Gen2VcaxV1Header only
 * once all thirteen are set. The properties can only be set from outside and are nullable, so an
 * unset value stays distinct from zero or false. Create splits the values: nine go into
 * Gen2Settings and four go into the Exoid-compatible part built by Gen2VcaxV1HeaderHelper. Create
 * leaves the values in place, so repeated calls build fresh headers from the same inputs until
 * Reset clears them.
 */
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;
using System;

namespace ValmemexCommon.Lannerel.Vcax.Gen2
{
    public class Gen2VcaxV1HeaderBuilder : IVcaxHeaderBuilder
    {
        public string FirmwareVersion { private get; set; } // Gen2 electronics
        public string ProductId { private get; set; } // Gen2 electronics
        public float? SetVoltage_mV { private get; set; }
        public uint? SampleRate_kHz { private get; set; }
        public int? CurrentRange_nA { private get; set; }
        public string ControlSuiteVersion { private get; set; } // Gen2 software
        public float? InternalTemperatureAtStart_C { private get; set; }
        public float? ApsPressure_Pa { private get; set; }
        public bool? LidClosed { private get; set; }
        public string VcaSerialNumber { private get; set; }
        public string VcaFirmware { private get; set; }
        public int? InputFilter { private get; set; }
        public int? BackgroundSampleRate { private get; set; }

        /// <summary>
        /// Strings only need to be non-null, so an empty string passes; numeric and bool values
        /// only need to be present, so 0 or false pass.
        /// </summary>
        private bool _propertiesAreValid()
        {
            return FirmwareVersion != null
                    && ProductId != null
                    && SetVoltage_mV.HasValue
                    && SampleRate_kHz.HasValue
                    && CurrentRange_nA.HasValue
                    && ControlSuiteVersion != null
                    && InternalTemperatureAtStart_C.HasValue
                    && ApsPressure_Pa.HasValue
                    && LidClosed.HasValue
                    && VcaSerialNumber != null
                    && VcaFirmware != null
                    && InputFilter.HasValue
                    && BackgroundSampleRate.HasValue;
        }

        public Gen2VcaxV1Header Create()
        {
            if (!_propertiesAreValid())
            {
                // The exception carries no message, so it does not say which property is missing.
                throw new InvalidVcaxHeaderPropertyException();
            }

            // VcaSerialNumber, VcaFirmware, InputFilter and BackgroundSampleRate are not stored in
            // Gen2Settings; they reach the header only through its Exoid part.
            return Gen2VcaxV1HeaderHelper.CreateHeader(
                new Gen2Settings()
                {
                    FirmwareVersion = FirmwareVersion,
                    ProductId = ProductId,
                    SetVoltage_mV = SetVoltage_mV.Value,
                    SampleRate_kHz = SampleRate_kHz.Value,
                    CurrentRange_nA = CurrentRange_nA.Value,
                    ControlSuiteVersion = ControlSuiteVersion,
                    InternalTemperatureAtStart_C = InternalTemperatureAtStart_C.Value,
                    ApsPressure_Pa = ApsPressure_Pa.Value,
                    LidClosed = LidClosed.Value
                },
                new Gen2VcaxV1HeaderHelper.RelevantExoidSettings()
                {
                    BackgroundSampleRate = BackgroundSampleRate.Value,
                    InputFilter = InputFilter.Value,
                    VcaFirmware = VcaFirmware,
                    VcaSerialNumber = VcaSerialNumber
                });
        }

        public void Reset()
        {
            // Returns every property to unset, after which Create throws until all of them are set
            // again.
            FirmwareVersion = null;
            ProductId = null;
            SetVoltage_mV = null;
            SampleRate_kHz = null;
            CurrentRange_nA = null;
            ControlSuiteVersion = null;
            InternalTemperatureAtStart_C = null;
            ApsPressure_Pa = null;
            LidClosed = null;
            VcaSerialNumber = null;
            VcaFirmware = null;
            InputFilter = null;
            BackgroundSampleRate = null;
        }
    }

    /// <summary>
    /// Thrown by Create when any builder property is still null.
    /// </summary>
    public class InvalidVcaxHeaderPropertyException : Exception
    { }
}
