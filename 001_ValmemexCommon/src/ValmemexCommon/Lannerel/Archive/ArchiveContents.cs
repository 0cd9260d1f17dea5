/*
 * Holds the raw recordings read from an archive and a count of the recordings that were rejected.
 * It owns the recordings: disposing it disposes each one in list order.
 */
using System;
using System.Collections.Generic;
using ValmemexCommon.Lannerel.Vcax;

namespace ValmemexCommon.Lannerel.Archive
{
    public class ArchiveContents : IDisposable
    {
        public ArchiveContents(
            IReadOnlyList<IRawRecordingContents> rawRecordings,
            int invalidRecordingsCount
        )
        {
            RawRecordings = rawRecordings;
            InvalidRecordingsCount = invalidRecordingsCount;
        }

        public IReadOnlyList<IRawRecordingContents> RawRecordings { get; }

        public int InvalidRecordingsCount { get; }

        public void Dispose()
        {
            foreach (var recording in RawRecordings)
            {
                recording.Dispose();
            }
        }
    }
}
