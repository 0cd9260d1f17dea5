/*
 * Defines the CsvHelper column layout for CalibratedMeasurementSummary records. Each Map call
 * binds one property to a header text. Numeric statistics also get a format string from
 * StatisticFormat and the text "N/A" to stand for a null value. List, recording and filter columns
 * use "None" as their null text instead. CsvHelper emits the columns in the order of the Map
 * calls, so moving a call moves its column.
 */
using CsvHelper.Configuration;
using WellaRia.Other.Widgets;
using WellaRia.Helpers;

namespace IdsInfrastructure.Services.Widget;

public class CalibratedMeasurementSummaryMap : ClassMap<CalibratedMeasurementSummary>
{
    public CalibratedMeasurementSummaryMap()
    {
        Map(m => m.Name)
            .Name("Name");
        Map(m => m.Type)
            .Name("Type");
        // This Convert is the write-side form, because row.Value is the whole record. The
        // Calibration Type cell therefore holds the text GetDescription returns for the enum, not
        // the member name.
        Map(m => m.CalibrationType)
            .Name("Calibration Type")
            .Convert(row => row.Value.CalibrationType.GetDescription());

        // The five particle zeta columns share StatisticFormat.ParticleZeta_mV, so changing that
        // one format changes all of them together. Chip zeta and calibration particle zeta each
        // have their own format.
        Map(m => m.ParticleZetaMean_mV)
            .Name("Particle Zeta Mean (mV)")
            .TypeConverterOption.Format(StatisticFormat.ParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.ParticleZetaSd_mV)
            .Name("Particle Zeta SD (mV)")
            .TypeConverterOption.Format(StatisticFormat.ParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.Z10_mV)
            .Name("z10 (mV)")
            .TypeConverterOption.Format(StatisticFormat.ParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.Z50_mV)
            .Name("z50 (median) (mV)")
            .TypeConverterOption.Format(StatisticFormat.ParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.Z90_mV)
            .Name("z90 (mV)")
            .TypeConverterOption.Format(StatisticFormat.ParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.ChipZeta_mV)
            .Name("Chip Zeta (mV)")
            .TypeConverterOption.Format(StatisticFormat.ChipZeta_mV)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.CalibrationParticleZeta_mV)
            .Name("Calibration Particle Zeta (mV)")
            .TypeConverterOption.Format(StatisticFormat.CalibrationParticleZeta_mV)
            .TypeConverterOption.NullValues("N/A");
        // Raw and measured concentrations share one format. When a value is null, the cell is
        // written as N/A rather than left empty.
        Map(m => m.SampleRawConcentration)
            .Name("Sample Raw Concentration (particles/mL)")
            .TypeConverterOption.Format(StatisticFormat.Concentration_pPerMl)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.SampleMeasuredConcentration)
            .Name("Sample Measured Concentration (particles/mL)")
            .TypeConverterOption.Format(StatisticFormat.Concentration_pPerMl)
            .TypeConverterOption.NullValues("N/A");
        // Particle Count has no format option, so CsvHelper's default conversion for its type is
        // used. Only the null text is overridden.
        Map(m => m.ParticleCount)
            .Name("Particle Count")
            .TypeConverterOption.NullValues("N/A");

        // Mean diameter, and the smallest and largest detected diameters further down, share
        // ParticleDiameter_nm. The SD has its own format. Mode centre and mode width share
        // ParticleDiameterMode_nm.
        Map(m => m.ParticleDiameterMean_nm)
            .Name("Particle Diameter Mean (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameter_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.ParticleDiameterSd_nm)
            .Name("Particle Diameter SD (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterSd_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.ParticleDiameterModeCentre_nm)
            .Name("Particle Diameter Mode Centre (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterMode_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.ParticleDiameterModeWidth_nm)
            .Name("Particle Diameter Mode Width (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterMode_nm)
            .TypeConverterOption.NullValues("N/A");

        // The d10, d50 and d90 percentile columns share one percentile format.
        Map(m => m.D10_nm)
            .Name("d10 (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterPercentile_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.D50_nm)
            .Name("d50 (median) (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterPercentile_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.D90_nm)
            .Name("d90 (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameterPercentile_nm)
            .TypeConverterOption.NullValues("N/A");
        // Both dimensionless ratios, d90/d10 and Span, use DiameterRatio.
        Map(m => m.D90_D10)
            .Name("d90/d10")
            .TypeConverterOption.Format(StatisticFormat.DiameterRatio)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.Span)
            .Name("Span")
            .TypeConverterOption.Format(StatisticFormat.DiameterRatio)
            .TypeConverterOption.NullValues("N/A");

        Map(m => m.SmallestParticleDetected_nm)
            .Name("Smallest Particle Detected (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameter_nm)
            .TypeConverterOption.NullValues("N/A");
        Map(m => m.LargestParticleDetected_nm)
            .Name("Largest Particle Detected (nm)")
            .TypeConverterOption.Format(StatisticFormat.ParticleDiameter_nm)
            .TypeConverterOption.NullValues("N/A");

        // These four columns have no format option. A null value appears as "None" instead of
        // "N/A", so the two kinds of missing data can be told apart in the file.
        Map(m => m.SampleRecordings)
            .Name("Sample Recordings")
            .TypeConverterOption.NullValues("None");
        Map(m => m.CalibrationRecordings)
            .Name("Calibration Recordings")
            .TypeConverterOption.NullValues("None");
        Map(m => m.Filters)
            .Name("Filters")
            .TypeConverterOption.NullValues("None");
        Map(m => m.SubsetFilters)
            .Name("Subset Filters")
            .TypeConverterOption.NullValues("None");
    }
}
