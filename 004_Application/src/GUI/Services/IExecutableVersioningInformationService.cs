namespace GUI.Services
{
    /// <summary>
    ///     The version of the running program (implemented in the GUI from the build's version information).
    /// </summary>
    public interface IExecutableVersioningInformationService
    {
        string GitTag { get; }

        string Major { get; }

        string Minor { get; }

        string Patch { get; }

        string Version { get; }
    }
}
