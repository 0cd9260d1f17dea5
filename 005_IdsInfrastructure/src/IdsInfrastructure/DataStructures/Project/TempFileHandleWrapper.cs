using ValmemexCommon.Files;

namespace IdsInfrastructure.DataStructures.Project;

/// <summary>
/// Holds the exclusive handle to a temporary file of the working directory (temp db, temp project file).
/// Disposing it deletes the temporary file and then releases the handle.
/// </summary>
public sealed class TempFileHandleWrapper : IDisposable
{
    private readonly ValmemexFileHandle _fileHandle;
    private bool _disposed;

    public TempFileHandleWrapper(ValmemexFileHandle fileHandle)
    {
        _fileHandle = fileHandle;
    }

    public string Path => _fileHandle.FilePath;

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        try
        {
            if (File.Exists(_fileHandle.FilePath))
                File.Delete(_fileHandle.FilePath);
        }
        finally
        {
            _fileHandle.Dispose();
        }
    }
}
