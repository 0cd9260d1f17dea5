/*
 * Contracts for recording-details files: one factory creates a file from a SaveRecord and opens
 * it, another opens an existing file, and both return a disposable file that gives its path, data
 * and handle.
 */
using System;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.RecordingDetails
{
    public interface IGen2RecordingDetailsXmlV1File : IDisposable
    {
        IntPtr InheritableFileHandle { get; }
        string GetPath();
        SaveRecord GetData();
    }

    public interface IRecordingDetailsCreatorFactory
    {
        IGen2RecordingDetailsXmlV1File CreateAndOpen(string targetPath, SaveRecord data);
    }

    public interface IRecordingDetailsOpenerFactory
    {
        IGen2RecordingDetailsXmlV1File Open(string targetPath);
    }

    public interface IGen2RecordingDetailsBuilder
    {
    }
}
