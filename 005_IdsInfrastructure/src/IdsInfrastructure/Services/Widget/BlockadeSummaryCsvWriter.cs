/*
 * Writes BlockadeSummary rows through a CsvWriter it receives already configured, and owns the
 * file, stream writer and CSV writer that it closes on Dispose.
 */
using CsvHelper;
using WellaRia.Other.Widgets;
using WellaRia.Services.Widgets;

namespace IdsInfrastructure.Services.Widget;

public class BlockadeSummaryCsvWriter(FileStream file, StreamWriter streamWriter, CsvWriter csvWriter) : IBlockadeSummaryCsvWriter, IDisposable
{
    public async Task WriteSummariesAsync(IEnumerable<BlockadeSummary> blockadeSummaries)
    {
        await csvWriter.WriteRecordsAsync(blockadeSummaries);
    }

    public void Dispose()
    {
        // Closed outermost first so buffered CSV text flushes into the stream writer, and then
        // into the file, before the file handle closes.
        csvWriter.Dispose();
        streamWriter.Dispose();
        file.Dispose();
    }
}
