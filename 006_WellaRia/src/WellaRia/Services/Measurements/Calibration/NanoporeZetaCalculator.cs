/*
 * Returns the nanopore zeta potential in mV for a calibration config. A Custom electrolyte uses
 * the value the user supplied. Any other electrolyte is looked up in a fixed table, chosen by
 * device type ("NPS" or "Exoid"). Combinations with no table entry throw rather than fall back to
 * a default.
 */
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements.Calibration
{
    internal static class NanporeZetaCalculator
    {
        /// <summary>
        /// Only PBS_137mM has a value for NPS devices. Every other electrolyte throws
        /// NotImplementedException, including Custom, although the caller returns before Custom
        /// could reach here.
        /// </summary>
        private static double CalculatePulsoidZeta_mV(ElectrolyteType electrolyteType)
        {
            return electrolyteType switch
            {
                ElectrolyteType.PBS_137mM => -11.0,
                _ => throw new NotImplementedException($"Nanopore Zeta calculation for electrolyte type '{electrolyteType}' is not supported."),
            };
        }

        /// <summary>
        /// The Exoid table covers four electrolytes. For example, KclTris_10mM gives -28.0 mV and
        /// PBS_137mM gives -11.0 mV, the same value as the NPS table.
        /// </summary>
        private static double CalculateExoidZeta_mV(ElectrolyteType electrolyteType)
        {
            return electrolyteType switch
            {
                ElectrolyteType.PBS_137mM => -11.0,
                ElectrolyteType.KclTris_100mM => -16.0,
                ElectrolyteType.KclHepes_100mM => -12.0,
                ElectrolyteType.KclTris_10mM => -28.0,
                _ => throw new NotImplementedException($"Nanopore Zeta calculation for electrolyte type '{electrolyteType}' is not supported."),
            };
        }

        public static double CalculateNanoporeZeta_mV(IUserDefinedCalibrationConfig calibrationConfig, string deviceType)
        {
            // A Custom electrolyte has no table entry, so the user must supply the zeta value. A
            // missing value is reported as ArgumentException before any lookup.
            if (calibrationConfig.Electrolyte == ElectrolyteType.Custom)
            {
                if (calibrationConfig.NanoporeZeta_mV == null)
                    throw new ArgumentException($"For custom electrolyte, {nameof(calibrationConfig.NanoporeZeta_mV)} must be provided.");
            }

            // The check above ensures NanoporeZeta_mV is non-null on this path, so reading Value
            // cannot throw.
            if (calibrationConfig.Electrolyte == ElectrolyteType.Custom)
                return calibrationConfig.NanoporeZeta_mV!.Value;

            // The device type must match exactly and is case-sensitive. For example, "nps" or
            // "exoid" falls to the default arm and throws.
            return deviceType switch
            {
                "NPS" => CalculatePulsoidZeta_mV(calibrationConfig.Electrolyte),
                "Exoid" => CalculateExoidZeta_mV(calibrationConfig.Electrolyte),
                _ => throw new ArgumentException("unknown device type"),
            };
        }
    }
}
