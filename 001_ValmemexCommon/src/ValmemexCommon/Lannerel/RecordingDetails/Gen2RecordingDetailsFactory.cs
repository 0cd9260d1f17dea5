/*
 * Writes a new SaveRecord to disk as XML or reads one back. In both cases the read/write
 * FileStream stays open and is passed, with the record and the stream's raw OS handle, to a
 * Gen2RecordingDetailsXmlV1File, which then owns the stream.
 */
using System.IO;
using System.Xml.Serialization;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.RecordingDetails
{
    public class Gen2RecordingDetailsFactory : IRecordingDetailsCreatorFactory, IRecordingDetailsOpenerFactory
    {
        public IGen2RecordingDetailsXmlV1File CreateAndOpen(string targetPath, SaveRecord data)
        {
            // FileMode.Create overwrites any existing file at the path.
            var file = File.Open(targetPath, FileMode.Create, FileAccess.ReadWrite);
            var inheritableHandle = file.SafeFileHandle.DangerousGetHandle();

            var xmlWriter = new XmlSerializer(data.GetType());
            xmlWriter.Serialize(file, data);
            // Flush(true) pushes the XML through the OS buffers to the disk before the file object
            // is returned.
            file.Flush(true);

            return new Gen2RecordingDetailsXmlV1File(file, data, inheritableHandle);
        }

        public IGen2RecordingDetailsXmlV1File Open(string targetPath)
        {
            var file = File.Open(targetPath, FileMode.Open, FileAccess.ReadWrite);
            var inheritableHandle = file.SafeFileHandle.DangerousGetHandle();

            var xmlReader = new XmlSerializer(typeof(SaveRecord));
            var data = (SaveRecord) xmlReader.Deserialize(file);

            return new Gen2RecordingDetailsXmlV1File(file, data, inheritableHandle);
        }
    }
}
