/*
 * Reads and appends 32-bit float samples that follow a header, from the offset where the given
 * stream stood at construction up to a tracked end-of-data offset. The stream position acts as a
 * shared cursor: reads advance it, MoveCursor sets it, and writes are accepted only at or past the
 * end and move the end forward. The cursor, read, write, path and dispose members first take
 * partial or exclusive ownership of the file by name from the file handle service.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;

namespace ValmemexCommon.Lannerel.Vcax.Exoid
{
    public class ExoidVcaxFile : IExoidVcaxFile
    {
        /// <summary>
        /// The byte offset where samples begin, taken from the stream position in the constructor,
        /// so the stream must arrive positioned just past the header.
        /// </summary>
        private readonly long _sampleDataSectionIndex;
        private readonly IValmemexFileHandleService _fileHandleService;

        private byte[] _readBuffer = Array.Empty<byte>();
        protected ExoidSettings _header;
        protected FileSystemStream _file;
        protected long _endOfDataIndex;
        protected bool _isDisposed;

        public ExoidVcaxFile(IValmemexFileHandleService fileHandleService,
            FileSystemStream file,
            ExoidSettings header,
            IntPtr inheritableFileHandle)
        {
            _fileHandleService = fileHandleService;
            _file = file;
            _header = header;
            _sampleDataSectionIndex = _file.Position;
            _endOfDataIndex = _file.Length;
            InheritableFileHandle = inheritableFileHandle;
        }

        /// <summary>
        /// Reallocates only when a larger size is asked for, so a 1024-byte read followed by a
        /// 16-byte read reuses the same array. Callers copy out before the next read overwrites it.
        /// </summary>
        private byte[] _readBufferOfAtLeast(int byteCount)
        {
            if (_readBuffer.Length < byteCount)
                _readBuffer = new byte[byteCount];

            return _readBuffer;
        }

        /// <summary>
        /// Loops because one Read may return fewer bytes than asked. It stops early when Read
        /// returns 0 at the end of the stream, so the result can be less than byteCount.
        /// </summary>
        private int _readFully(byte[] buffer, int byteCount)
        {
            int bytesRead = 0;
            while (bytesRead < byteCount)
            {
                var readNow = _file.Read(buffer, bytesRead, byteCount - bytesRead);
                if (readNow <= 0)
                    break;

                bytesRead += readNow;
            }

            return bytesRead;
        }

        protected void _assertNotDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(nameof(ExoidVcaxFile));
        }

        public IntPtr InheritableFileHandle { get; }

        public ulong Count
        {
            get
            {
                _assertNotDisposed();
                // With samples starting at byte 128 and data ending at byte 528, this gives 400 /
                // 4 = 100 samples.
                return (ulong) (_endOfDataIndex - _sampleDataSectionIndex) / 4;
            }
        }

        public ulong CursorPosition
        {
            get
            {
                using var _ = _fileHandleService.ObtainPartialOwnership(_file.Name);
                _assertNotDisposed();

                // The cursor must sit on a sample boundary. A position of 130 with samples
                // starting at 128 leaves a remainder of 2, so this throws.
                if ((_file.Position - _sampleDataSectionIndex) % 4 != 0)
                    throw new InvalidOperationException("Invalid cursor position");

                return (ulong) (_file.Position - _sampleDataSectionIndex) / 4;
            }
        }

        public ExoidSettings GetOriginalExoidHeader()
        {
            _assertNotDisposed();
            return _header;
        }

        public virtual bool WriteSamples(float[] traceSampleBatch, int count)
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            // Appends only: writing must start at or past the end of data, never inside it.
            if (_file.Position < _endOfDataIndex)
                throw new InvalidOperationException(
                    "Attempted to overwrite existing sample data in the vcax file. This is not allowed.");

            // The byte size is computed in int and read as unsigned, so negative counts and
            // products that wrap negative come out above int.MaxValue and are rejected.
            if ((uint) (count * 4) > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(count),
                    "count * sizeof(float) must be less than or equal to int.MaxValue");

            // Any exception in the copy, write or flush returns false instead of propagating. The
            // end offset moves only after the flush succeeds; for example, 256 samples add 1024
            // bytes.
            try
            {
                var res = new byte[4 * count];
                Buffer.BlockCopy(traceSampleBatch, 0, res, 0, res.Length);
                _file.Write(res, 0, res.Length);
                _file.Flush();

                _endOfDataIndex += count * 4;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool MoveCursor(ulong sampleIndex)
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            // Index 0 maps to the first sample's offset. With a start of 128 and an end of 528,
            // index 100 lands exactly on the end and is allowed for appending, while 101 throws.
            var newIndex = (long) sampleIndex * 4 + _sampleDataSectionIndex;
            var tryAtTail = false;
            if (newIndex < _endOfDataIndex)
                tryAtTail = true;
            if (newIndex > _endOfDataIndex)
                throw new InvalidOperationException(
                    "Tried to move the VcaxFile cursor position past the end of the file");

            _file.Position = newIndex;
            // True means samples remain at the new position; false means the position sits at the
            // end of data.
            return tryAtTail;
        }

        public bool TryReadNextSample(out double? sample)
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            sample = default;
            // Needs four whole bytes before the end of data; otherwise it returns false with
            // sample null and the cursor unmoved.
            if (_file.Position + 4 > _endOfDataIndex)
                return false;

            var buf = _readBufferOfAtLeast(4);
            if (_readFully(buf, 4) < 4)
                return false;

            sample = BitConverter.ToSingle(buf, 0);
            return true;
        }

        public bool TryReadNextBatch(int batchSize_Samples, out float[] samples)
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            var batchSize_Bytes = batchSize_Samples * sizeof(float);
            samples = null;
            // The whole batch must fit before the end of data; if it does not, nothing is read and
            // samples stays null.
            if (_file.Position + batchSize_Bytes > _endOfDataIndex)
                return false;

            var buf = _readBufferOfAtLeast(batchSize_Bytes);
            var bytesRead = _readFully(buf, batchSize_Bytes);

            samples = new float[bytesRead / 4];
            Buffer.BlockCopy(buf, 0, samples, 0, bytesRead);
            return true;
        }

        public int ReadNextBatch(int batchSize_Samples, out float[] samples)
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            var byteCount = batchSize_Samples * sizeof(float);
            var buf = _readBufferOfAtLeast(byteCount);

            var bytesRead = _readFully(buf, byteCount);

            // Unlike TryReadNextBatch, this reads whatever is there up to the stream's end, then
            // drops a trailing partial sample and steps the position back over it. For example, 10
            // bytes read give 2 samples and move the cursor back by 2.
            var modOf4 = bytesRead % 4;
            bytesRead -= modOf4;
            _file.Position -= modOf4;
            samples = new float[bytesRead / 4];

            Buffer.BlockCopy(buf, 0, samples, 0, bytesRead);
            return samples.Length;
        }

        public string GetPath()
        {
            using var _ = _fileHandleService.ObtainPartialOwnership(_file.Name);
            _assertNotDisposed();

            return _file.Name;
        }

        public void Dispose()
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            _file.Dispose();
        }

        public void DisposeAndDelete()
        {
            using var _ = _fileHandleService.ObtainExclusiveOwnership(_file.Name);
            _assertNotDisposed();

            ((IDisposable) _file).Dispose();
            File.Delete(_file.Name);
        }
    }
}
