/*
 * Collects the user-facing messages for the data quality checks in one place. All but one are
 * compile-time constants. GetNanoporeIdMessage builds its text at run time from a device-specific
 * label.
 */
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public static class DataQualityCheckMessageService
    {
        public const string InstrumentTypeMessage = "All recordings must be from the same instrument type.";

        public const string StretchMessage = "All Recordings must have the same stretch.";

        public const string SamplingFrequencyMessage = "All recordings must use the same sample rate.";

        public const string MeasurementElectrolyteMessage = "All recordings must use the same electrolyte.";

        public const string DilutionMessage = "All recordings must have the same dilution.";

        public const string CalDetailsMessage = "All recordings must use the same calibration particles.";

        public const string VoltageEqualMessage = "The applied voltage must be the same for all recordings.";

        public const string PressureUniqueMessage = "Pressures must be different.";

        /// <summary>
        /// This message and the Exoid message state opposite pressure directions, one for each
        /// device family.
        /// </summary>
        public const string PulsoidBlockadeFrequencyMessage = $"The blockade rate must be higher at more negative pressures.";

        public const string ExoidBlockadeFrequencyMessage = $"The blockade rate must be higher at more positive pressures.";

        public const string VoltageZeroMessage = "The applied voltage cannot be 0 mV.";

        public const string SAndCRecordingCountMessage = "Concentration analysis requires 1, 2 or 3 recordings";

        public const string SAndZRecordingCountMessage = "Zeta analysis requires 1 sample and 4 calibration recordings";

        public const string ZetaVoltagePolarityMessage = "All calibration recordings must have voltage applied in the same direction (+/-)";

        public const string ZetaVoltageMessage = "Applied voltages and/or pressures do not meet the requirements for a charge calibration measurement";

        public const string ConcR2Message = "Poor correlation between blockade rate and pressure.";

        /// <summary>
        /// The thresholds of 100 particles/minute and 300 particles appear only as message text
        /// here.
        /// </summary>
        public const string ParticleRateMessage = "Particle rate should be ≥100 particles/minute.";

        public const string ParticleCountMessage = "Particle count should be ≥300.";

        /// <summary>
        /// States a rule on how the recording pressures are spaced.
        /// </summary>
        public const string PressureEquidistanceCheck = "Pressures should not be evenly spaced.";

        public const string ZetaR2Message = "Poor correlation between particle speed and voltage.";

        /// <summary>
        /// Used where a sample recording's voltage is compared with the calibration voltages.
        /// </summary>
        public const string VoltageEqualZetaMessage = "The sample voltage must match the largest magnitude calibration voltage.";

        /// <summary>
        /// DeviceTypeService supplies the chip or nanopore wording for the given device type, and
        /// it is inserted into a fixed sentence.
        /// </summary>
        public static string GetNanoporeIdMessage(string deviceType)
        {
            string nanoporeIdLabel = DeviceTypeService.GetChipOrNanoporeLabel(deviceType);

            return $"All recordings must be on the same {nanoporeIdLabel}.";
        }
    }
}
