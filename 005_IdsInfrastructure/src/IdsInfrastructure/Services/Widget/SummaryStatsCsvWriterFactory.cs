/*
 * Opens a UTF-8 CSV writer on a new or truncated file and wraps the file, stream writer and CSV
 * writer in a SummaryStatsCsvWriter, which disposes all three.
 */
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using WellaRia.Services.Widgets;

namespace IdsInfrastructure.Services.Widget
{
    public class SummaryStatsCsvWriterFactory : ISummaryStatsCsvWriterFactory
    {
        public async Task<ISummaryStatsCsvWriter> Create(string filePath)
        {
            const int initialRow = 1;
            // FileMode.Create overwrites any existing file, and FileShare.ReadWrite lets other
            // readers and writers open it while it is being written.
            var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            var streamWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
            // Fields are quoted on every row except the row numbered 1.
            var config = new CsvConfiguration(CultureInfo.CurrentCulture )
            {
                ShouldQuote = args => args.Row!.Row != initialRow,
            };
            var csvWriter = new CsvWriter(streamWriter, config);

            return new SummaryStatsCsvWriter(fileStream, streamWriter, csvWriter);
        }
    }
}
