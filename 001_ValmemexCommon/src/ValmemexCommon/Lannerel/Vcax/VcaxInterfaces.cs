/*
 * Contracts for VCAX trace data: a batch sample reader, a file that adds seeking and writing to
 * it, and raw recording contents that pair recording and trace info with a sample reader.
 */
using System;

namespace ValmemexCommon.Lannerel.Vcax
{
    public interface IVcaxSampleReader
    {
        int ReadNextBatch(int batchSize_Samples, out float[] samples);
    }

    public interface IVcaxFile : IVcaxSampleReader, IDisposable
    {
        IntPtr InheritableFileHandle { get; }
        string GetPath();
        /// <summary>
        /// The cursor is addressed by sample index, not by byte offset.
        /// </summary>
        bool MoveCursor(ulong sampleIndex);
        bool WriteSamples(float[] traceSampleBatch, int count);
    }

    public interface IRawRecordingContents : IDisposable
    {
        RecordingInfo GetRecordingInfo();
        TraceInfo GetTraceInfo();
        IVcaxSampleReader GetTraceSamples();
    }

    public interface IVcaxFileFactory
    {
    }

    public interface IVcaxHeaderBuilder
    {
    }
}
