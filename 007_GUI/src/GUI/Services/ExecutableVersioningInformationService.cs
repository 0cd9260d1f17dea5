/*
 * Exposes the git tag and version parts from ThisAssembly.Git and ThisAssembly.GitVersion, and
 * combines them into one version string using VersionText.
 */
namespace GUI.Services;

public class ExecutableVersioningInformationService : IExecutableVersioningInformationService
{
    public ExecutableVersioningInformationService()
    {
    }

    public string GitTag => ThisAssembly.Git.Tag;

    public string Major => ThisAssembly.GitVersion.Major;

    public string Minor => ThisAssembly.GitVersion.Minor;

    public string Patch => ThisAssembly.GitVersion.Patch;

    /// <summary>
    /// Gives the tag when it is non-empty, and major.minor.patch otherwise.
    /// </summary>
    public string Version => VersionText.Of(GitTag, Major, Minor, Patch);
}
