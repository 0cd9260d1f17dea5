/*
 * Opens a CSV file for blockade summaries and writes a block of '#'-prefixed metadata lines. It
 * then sets up a CsvWriter with culture settings, quoting rules and column names that carry units.
 * The returned BlockadeSummaryCsvWriter owns all three writers, so the caller must dispose it to
 * flush and close the file. The column header row is written only later, when records are written
 * through that writer.
 */
using CsvHelper;
using CsvHelper.Configuration;
using WellaRia.Other.Widgets;
using WellaRia.Services.Widget;
using WellaRia.Services.Widgets;

namespace IdsInfrastructure.Services.Widget;

public class BlockadeSummaryCsvWriterFactory : IBlockadeSummaryCsvWriterFactory
{
    public async Task<IBlockadeSummaryCsvWriter> Create(string filePath, BlockadeSummaryMetaData metaData)
    {
        // FileMode.Create truncates any existing file at this path, and FileShare.ReadWrite lets
        // other processes open the file while it is being written.
        var targetFile = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        var fileWriter = new StreamWriter(targetFile, System.Text.Encoding.UTF8);
        // These lines go straight to the StreamWriter, ahead of anything the CsvWriter emits, so
        // they sit above the CSV header.
        await fileWriter.WriteLineAsync("# Project Item Name: " + metaData.ProjectItemName);
        await fileWriter.WriteLineAsync("# Project Item Type: " + metaData.ProjectItemType);
        await fileWriter.WriteLineAsync("# RecordingType: " + metaData.RecordingType);
        await fileWriter.WriteLineAsync("# Calibration Type: " + metaData.CalibrationType);
        await fileWriter.WriteLineAsync("# Electrolyte Name: " + metaData.ElectrolyteName);

        // Interpolated numbers use the current culture's formatting, which matches the culture
        // given to the CSV configuration below.
        await fileWriter.WriteLineAsync($"# Voltage (mV): {metaData.Voltage_mV}");
        await fileWriter.WriteLineAsync($"# Stretch (mm): {metaData.Stretch_mm}");
        await fileWriter.WriteLineAsync($"# Pressure (Pa): {metaData.Pressure_Pa}");
        // The current culture also sets the CSV number format and the default delimiter, so the
        // file's layout depends on regional settings. Row 1 is the first row the CsvWriter writes,
        // which is the header because the '#' lines bypass it, so header names stay unquoted while
        // every data field is quoted.
        var config = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
        {
            ShouldQuote = a => a.Row.Row != 1
        };
        // The false argument is leaveOpen, so disposing the CsvWriter also disposes fileWriter.
        var writer = new CsvWriter(fileWriter, config, false);

        // AutoMap registers every BlockadeSummary member; the Map calls that follow replace the
        // automatic header names with labels that include units.
        var classMap = writer.Context.AutoMap<BlockadeSummary>();
        classMap.Map(m => m.RecordingName).Name("Recording Name");
        classMap.Map(m => m.BlockadeStartTime_s).Name("Blockade Start Time (s)");
        classMap.Map(m => m.BaselineSignal_nA).Name("Baseline Current (nA)");
        classMap.Map(m => m.AverageNoiseSignal_nA).Name("RMS Noise (nA)");
        classMap.Map(m => m.BlockadeMagnitude_nA).Name("Blockade Magnitude (nA)");
        classMap.Map(m => m.Duration_ms).Name("Blockade Duration (ms)");
        classMap.Map(m => m.BlockadeFwhmDuration_ms).Name("Blockade FWHM Duration (ms)");
        classMap.Map(m => m.BlockadeFwqmDuration_ms).Name("Blockade FWQM Duration (ms)");
        classMap.Map(m => m.Fw005mDuration_ms).Name("Blockade FW 0.05 Maximum Duration (ms)");
        classMap.Map(m => m.Fw010mDuration_ms).Name("Blockade FW 0.10 Maximum Duration (ms)");
        classMap.Map(m => m.Fw015mDuration_ms).Name("Blockade FW 0.15 Maximum Duration (ms)");
        classMap.Map(m => m.Fw020mDuration_ms).Name("Blockade FW 0.20 Maximum Duration (ms)");
        classMap.Map(m => m.Fw025mDuration_ms).Name("Blockade FW 0.25 Maximum Duration (ms)");
        classMap.Map(m => m.Fw030mDuration_ms).Name("Blockade FW 0.30 Maximum Duration (ms)");
        classMap.Map(m => m.Fw035mDuration_ms).Name("Blockade FW 0.35 Maximum Duration (ms)");
        classMap.Map(m => m.Fw040mDuration_ms).Name("Blockade FW 0.40 Maximum Duration (ms)");
        classMap.Map(m => m.Fw045mDuration_ms).Name("Blockade FW 0.45 Maximum Duration (ms)");
        classMap.Map(m => m.Fw050mDuration_ms).Name("Blockade FW 0.50 Maximum Duration (ms)");
        classMap.Map(m => m.Fw060mDuration_ms).Name("Blockade FW 0.60 Maximum Duration (ms)");
        classMap.Map(m => m.Fw070mDuration_ms).Name("Blockade FW 0.70 Maximum Duration (ms)");
        classMap.Map(m => m.Fw080mDuration_ms).Name("Blockade FW 0.80 Maximum Duration (ms)");
        classMap.Map(m => m.Fw090mDuration_ms).Name("Blockade FW 0.90 Maximum Duration (ms)");
        classMap.Map(m => m.ParticleDiameter_nm).Name("Particle Diameter (nm)");
        classMap.Map(m => m.ParticleVolume_nmCubed).Name("Particle Volume (nm^3)");
        classMap.Map(m => m.ParticleZeta_mV).Name("Particle Zeta (mV)");

        return new BlockadeSummaryCsvWriter(targetFile, fileWriter, writer);
    }
}
