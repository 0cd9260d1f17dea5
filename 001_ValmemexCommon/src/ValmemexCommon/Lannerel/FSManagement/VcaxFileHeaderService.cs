/*
 * Writes and reads a header at a stream's current position. The layout is one byte with the length
 * of a UTF-8 version string, the string's bytes, a two-byte length in machine byte order, then the
 * header serialized with protobuf-net. Each reader starts wherever the stream sits, so the stream
 * must be at the header's start, and it is left just after the bytes read.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using ProtoBuf;

namespace ValmemexCommon.Lannerel.FSManagement
{
    public class VcaxFileHeaderService<T> : IVcaxFileHeaderService<T> where T : class
    {
        private readonly IFileSystem _fs;

        /// <summary>
        /// Constructor used for unit testing. File system object can be mocked in unit tests.
        /// </summary>
        /// <param name="fs">file system object (can be mocked in unit tests)</param>
        public VcaxFileHeaderService(IFileSystem fs)
        {
            _fs = fs;
        }

        public void WriteHeaderToFile(
            FileSystemStream file,
            T header,
            string vcaxFileFormatVersion
        )
        {
            using var headerStream = new MemoryStream();
            Serializer.Serialize(headerStream, header);

            var vcaxFileFormatVersionBytes = new System.Text.UTF8Encoding().GetBytes(
                vcaxFileFormatVersion
            );
            var vcaxFileFormatVersionBytesLength = vcaxFileFormatVersionBytes.Length;

            // The length has to fit the single prefix byte; a 5-byte version writes 0x05 and then
            // its 5 bytes.
            if (vcaxFileFormatVersionBytesLength > 255)
            {
                throw new ArgumentException("vcaxFileFormatVersion must be 255 bytes or less");
            }

            file.WriteByte(Convert.ToByte(vcaxFileFormatVersionBytesLength));
            file.Write(vcaxFileFormatVersionBytes, 0, vcaxFileFormatVersionBytesLength);

            if (headerStream.Length > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException(
                    "Header data length exceeds max value of uint16"
                );
            }

            // BitConverter uses machine byte order, and the reader uses it too. On a little-endian
            // machine a 300-byte header writes 0x2C 0x01.
            var headerStreamBytes = BitConverter.GetBytes((ushort) headerStream.Length);
            file.Write(headerStreamBytes, 0, 2);

            // Serializing left the position at the end, and CopyTo copies from the current
            // position.
            headerStream.Position = 0;
            headerStream.CopyTo(file);
            file.Flush(true); //flush control data, may impact write performance, but better for file consistency checks (data might be flushed anyway)
        }

        public T ReadHeaderFromFile(FileSystemStream file)
        {
            T header;

            // The reader is not disposed, because disposing it would also close the file.
            var binaryReader = new BinaryReader(file);

            //read vcax file format version
            var vcaxFileFormatVersionLen = binaryReader.ReadByte();
            // Consumes the version bytes so the stream reaches the length field.
            var vcaxFileFormatVersionBytes = binaryReader.ReadBytes(vcaxFileFormatVersionLen);
            System.Text.Encoding.UTF8.GetString(vcaxFileFormatVersionBytes);

            //read file size, 2 bytes: ushort == UInt16 == unsigned 16 bit integer == 0 to 65,535
            var fileSizeBytesCount = 2;
            UInt16 dataBlockLen = BitConverter.ToUInt16(
                binaryReader.ReadBytes(fileSizeBytesCount),
                0
            );

            using (var headerStream = new MemoryStream())
            {
                // If the file ends early, ReadBytes returns fewer bytes and the Write below throws
                // ArgumentException.
                var headerBytes = binaryReader.ReadBytes(dataBlockLen);

                headerStream.Write(headerBytes, 0, dataBlockLen);
                headerStream.Seek(0, SeekOrigin.Begin);
                // Protobuf deserialization reads to the end of its stream, which is why the header
                // is copied into its own bounded stream.
                header = Serializer.Deserialize<T>(headerStream);
            }

            return header;
        }

        public string GetVcaxFileFormatVersion(FileSystemStream file)
        {
            var binaryReader = new BinaryReader(file);

            //read vcax file format version
            var vcaxFileFormatVersionLen = binaryReader.ReadByte();
            var vcaxFileFormatVersionBytes = binaryReader.ReadBytes(vcaxFileFormatVersionLen);

            return System.Text.Encoding.UTF8.GetString(vcaxFileFormatVersionBytes);
        }
    }
}
