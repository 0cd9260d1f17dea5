/*
 * Pairs an open file stream with its last-written SaveRecord, rewrites the file as XML on each
 * update, and returns the cached record and file name on request. Every public member except the
 * handle property checks a disposed flag first, so a second Dispose or DisposeAndDelete throws.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.RecordingDetails
{
    public class Gen2RecordingDetailsXmlV1File : IGen2RecordingDetailsXmlV1File
    {
        private SaveRecord _recordingDetails;
        private FileStream _file;
        private bool _disposed;

        private void _assertNotDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(Gen2RecordingDetailsXmlV1File));
        }

        protected Gen2RecordingDetailsXmlV1File()
        {
        }

        public Gen2RecordingDetailsXmlV1File(FileStream file, SaveRecord recordingDetailsData,
            IntPtr inheritableFileHandle)
        {
            _recordingDetails = recordingDetailsData;
            _file = file;
            InheritableFileHandle = inheritableFileHandle;
        }

        public IntPtr InheritableFileHandle { get; }

        public void Update(SaveRecord newData)
        {
            _assertNotDisposed();
            // Rewinding here and truncating at the new end afterwards replaces the content in
            // place; without SetLength, a shorter document would leave old trailing bytes.
            _file.Position = 0;
            new XmlSerializer(typeof(SaveRecord)).Serialize(_file, newData);
            _file.SetLength(_file.Position);
            // The cache changes only after serialization returns, so a throwing serializer leaves
            // GetData returning the previous record.
            _recordingDetails = newData;
            _file.Flush();
        }

        public string GetPath()
        {
            _assertNotDisposed();
            return _file.Name;
        }

        public SaveRecord GetData()
        {
            _assertNotDisposed();
            return _recordingDetails;
        }

        public void Dispose()
        {
            _assertNotDisposed();
            _disposed = true;
            _file.Dispose();
        }

        public void DisposeAndDelete()
        {
            _assertNotDisposed();
            _disposed = true;
            _file.Dispose();
            // Deletion comes after the stream is closed, using the name the disposed FileStream
            // still reports.
            File.Delete(_file.Name);
        }
    }
}
