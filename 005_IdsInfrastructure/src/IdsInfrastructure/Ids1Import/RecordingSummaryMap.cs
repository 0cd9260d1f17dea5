/*
 * Maps each property of a recording summary to a named CSV column so CsvHelper can read or write
 * summary rows. Most numeric columns get a format string from StatisticFormat and treat the text
 * N/A as a null value. Headers carry the unit in parentheses, and that unit matches the suffix of
 * the property. The electrolyte type column is written through a custom conversion, and the
 * timestamp uses a fixed day-first pattern. The Filters and Used In Measurement(s) columns use
 * None instead of N/A as their empty marker.
 */
using CsvHelper.Configuration;
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget;

public class RecordingSummaryMap : ClassMap<RecordingSummary>
{
    public RecordingSummaryMap()
    {
        // Name has no NullValues option, so the N/A marker gets no special handling in this
        // column.
        Map(m => m.Name)
            .Name("Name");

        // The Name string is the exact header text that must appear in the file. Format passes the
        // StatisticFormat string to the type converter. NullValues makes N/A stand for an empty
        // value instead of a parse failure.
        Map(m => m.RunTime_s)
            .Name("Run Time (s)")
            .TypeConverterOption.Format(StatisticFormat.RunTime_s)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeRate_perMin)
            .Name("Blockade Rate (Particles/Min)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeRate_perMin)
            .TypeConverterOption.NullValues("N/A");

        // BlockadeCount has no Format option, so its type's default conversion decides how the
        // count is written and read.
        Map(m => m.BlockadeCount)
            .Name("Blockade Count")
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.RawConcentration)
            .Name("Raw Concentration (Particles/mL)")
            .TypeConverterOption.Format(StatisticFormat.Concentration_pPerMl)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.MeanCalibrationParticleDiameter)
            .Name("Mean Calibration Particle Diameter (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameter_nm)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.MeanCurrent_nA)
            .Name("Mean Current (nA)")
            .TypeConverterOption.Format(StatisticFormat.Current_nA)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.MeanRmsNoise_pA)
            .Name("Mean RMS Noise (pA)")
            .TypeConverterOption.Format(StatisticFormat.Noise_pA)
            .TypeConverterOption.NullValues("N/A");

        // The four magnitude statistics share one StatisticFormat entry, as do the duration and
        // FWHM groups below, so changing one entry changes every column in its group.
        Map(m => m.BlockadeMagnitudeMean_nA)
            .Name("Blockade Magnitude Mean (nA)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeMagnitude_nA)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeMagnitudeSd_nA)
            .Name("Blockade Magnitude SD (nA)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeMagnitude_nA)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeMagnitudeModeCentre_nA)
            .Name("Blockade Magnitude Mode Centre (nA)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeMagnitude_nA)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeMagnitudeModeWidth_nA)
            .Name("Blockade Magnitude Mode Width (nA)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeMagnitude_nA)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeDurationMean_ms)
            .Name("Blockade Duration Mean (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeDuration_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeDurationSd_ms)
            .Name("Blockade Duration SD (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeDuration_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeDurationModeCentre_ms)
            .Name("Blockade Duration Mode Centre (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeDuration_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeDurationModeWidth_ms)
            .Name("Blockade Duration Mode Width (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeDuration_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeFwhmMean_ms)
            .Name("Blockade FWHM Mean (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeFwhm_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeFwhmSd_ms)
            .Name("Blockade FWHM SD (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeFwhm_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeFwhmModeCentre_ms)
            .Name("Blockade FWHM Mode Centre (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeFwhm_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.BlockadeFwhmModeWidth_ms)
            .Name("Blockade FWHM Mode Width (ms)")
            .TypeConverterOption.Format(StatisticFormat.BlockadeFwhm_ms)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.AppliedVoltage_mV)
            .Name("Applied Voltage (mV)")
            .TypeConverterOption.Format(StatisticFormat.Voltage_mV)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.AppliedPressure_Pa)
            .Name("Applied Pressure (Pa)")
            .TypeConverterOption.Format(StatisticFormat.Pressure_Pa)
            .TypeConverterOption.NullValues("N/A");

        // Convert builds the text written for this column from the enum's description instead of
        // its member name. It acts on row.Value, so it applies when a row is written.
        Map(m => m.ElectrolyteType)
            .Name("Electrolyte Type")
            .Convert(row => row.Value.ElectrolyteType.GetDescription())
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.ElectrolyteName)
            .Name("Electrolyte Name")
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.DilutionFactor)
            .Name("Dilution Factor")
            .TypeConverterOption.Format(StatisticFormat.DilutionFactor)
            .TypeConverterOption.NullValues("N/A");

        // Day comes before month, and hh with tt gives a 12-hour clock, so dropping tt would make
        // morning and afternoon times indistinguishable.
        Map(m => m.RecordingTimestamp)
            .Name("Recording Timestamp")
            .TypeConverterOption.Format("dd/MM/yyyy hh:mm:ss tt")
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.ChipID)
            .Name("Chip ID")
            .TypeConverterOption.NullValues("N/A");

        // The header reads ksps while the property says kSperS; only the header text has to match
        // the file.
        Map(m => m.SamplingFrequency_kSperS)
            .Name("Sample Rate (ksps)")
            .TypeConverterOption.Format(StatisticFormat.SampleRate_kSperS)
            .TypeConverterOption.NullValues("N/A");
        
        // Only None, not N/A, is taken as empty in this column and the next.
        Map(m => m.Filters)
            .Name("Filters")
            .TypeConverterOption.NullValues("None");

        Map(m => m.ParentMeasurements)
            .Name("Used In Measurement(s)")
            .TypeConverterOption.NullValues("None");
    }
}
