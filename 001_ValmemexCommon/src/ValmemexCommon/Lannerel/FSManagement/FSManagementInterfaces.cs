/*
 * A temporary directory exposes its path and child files and is disposable. The header service
 * reads and writes a typed header and the format version of a vcax file through a
 * FileSystemStream.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.FSManagement
{
    public interface ITempDirectory : IDisposable
    {
        string DirectoryPath { get; }
        IReadOnlyList<string> ChildFilePaths { get; }
    }

    public interface IVcaxFileHeaderService<T> where T : class
    {
        void WriteHeaderToFile(FileSystemStream file, T header, string vcaxFileFormatVersion);
        T ReadHeaderFromFile(FileSystemStream file);
        string GetVcaxFileFormatVersion(FileSystemStream file);
    }
}
