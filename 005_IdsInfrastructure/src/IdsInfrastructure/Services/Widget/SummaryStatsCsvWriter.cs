using System.Dynamic;
using System.Globalization;
using CsvHelper;
using WellaRia.Other.Widgets;
using WellaRia.Services.Widgets;

namespace IdsInfrastructure.Services.Widget
{
    /// <summary>
    /// Owns the file, the stream writer and the CSV writer passed in, and disposes all three in
    /// Dispose.
    /// </summary>
    public class SummaryStatsCsvWriter : ISummaryStatsCsvWriter
    {
        private readonly FileStream _file;
        private readonly StreamWriter _streamWriter;
        private readonly CsvWriter _csvWriter;

        public SummaryStatsCsvWriter(FileStream file, StreamWriter streamWriter, CsvWriter csvWriter)
        {
            _file = file;
            _streamWriter = streamWriter;
            _csvWriter = csvWriter;
        }

        // Used to write a list of project item summaries to a destination (will be overwritten by swapping columns and rows)
        private List<IDictionary<string, object>> _writeToTemporaryCSVToMemory<T>(IEnumerable<T> projectItemSummaries)
        {
            // this is to insert a IDictionary<string, object> into a List that will be used to write 
            // the summary stats (after columns and rows are swapped) to csv dynamically
            List<IDictionary<string, object>> rows = [];

            // Summaries go through an in-memory CSV so the registered class maps decide the column
            // names and values. Reading them back as dynamic gives one dictionary per summary,
            // keyed by header. The reader and writer use the same culture so the separators match.
            using (var memStream = new MemoryStream())
            using (var memReader = new StreamReader(memStream))
            using (var memCsv = new CsvReader(memReader, CultureInfo.CurrentCulture))
            using (var memWriter = new StreamWriter(memStream))
            using (var memCsvWriter = new CsvWriter(memWriter, CultureInfo.CurrentCulture))
            {
                memCsvWriter.Context.RegisterClassMap<RecordingSummaryMap>();
                memCsvWriter.Context.RegisterClassMap<CalibratedMeasurementSummaryMap>();
                memCsvWriter.WriteRecords(projectItemSummaries);
                // Flush before rewinding, or buffered records would not yet be in the stream for
                // the reader.
                memWriter.Flush();

                // Rewind so the reader starts at the header row written above.
                memStream.Position = 0;
                var records = memCsv.GetRecords<dynamic>().ToList();

                foreach (var record in records)
                {
                    rows.Add(record);
                }
            }

            return rows;
        }

        // Swaps the columns with rows so that the project item summary properties are listed as rows rather than columns
        // Example: A recording csv summary has properties: StartTime, EndTime, NumberRecLocs, RemovedRecLocs, OutlierRecLocs,
        // RecLocMean,RecLocError, RecLocStdDev, Width, WidthError, WidthStdDev, UpwardsSlope, UpwardsSlopeError, UpwardsSlopeStdDev,UpwardsRSquared
        // DownwardsSlope, DownwardsSlopeError, DownwardsSlopeStdDev, DownwardsRSquared
        // Each project item summary within the group summary would then be listed as a row (basically the transpose of the summary project items)
        private List<List<object>> _swapColumnsWithRows(List<IDictionary<string, object>> rows)
        {
            List<List<object>> columnsAsRows = [];
            // The column count comes from the first row, and empty input produces no output rows.
            // For example, 3 summaries with 19 properties become 19 rows of 4 cells: the name plus
            // 3 values.
            for (var colIndex = 0; colIndex < (rows.FirstOrDefault()?.Count ?? 0); colIndex++)
            {
                // each list item will contain the name of the column as well as the value for each project item summary
                List<object> row = [];
                // add column name to the row
                var columnName = rows[0].Keys.ToList()[colIndex];
                row.Add(columnName);
                // iterate through all project items and add the value for the column name
                foreach (var projectItemSummaryRow in rows)
                {
                    row.Add(projectItemSummaryRow[columnName]);
                }
                columnsAsRows.Add(row);
            }

            return columnsAsRows;
        }

        /// <summary>
        /// Only writes to the CSV writer and does not flush. Output reaches the file when the
        /// writer is flushed or disposed.
        /// </summary>
        public async Task WriteSummaryStatsAsync<T>(IEnumerable<T> projectItemSummaries)
        {

            var rows = _writeToTemporaryCSVToMemory(projectItemSummaries);
            var columnsAsRows = _swapColumnsWithRows(rows);

            foreach (var record in columnsAsRows)
            {
                foreach (var value in record)
                {
                    _csvWriter.WriteField(value);
                }
                _csvWriter.NextRecord();
            }
        }

        /// <summary>
        /// Disposes from the innermost writer outwards, so buffered text is flushed before the file
        /// stream closes.
        /// </summary>
        public void Dispose()
        {
            _csvWriter.Dispose();
            _streamWriter.Dispose();
            _file.Dispose();
        }
    }
}
