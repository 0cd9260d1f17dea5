// Stand-in for the ThisAssembly class that the GitInfo package generates at build time (GitInfo is not served here).
// It reports the version set once in 007_GUI/GUI.csproj (<Version>), read from the assembly's version; no git tag.

partial class ThisAssembly
{
    private static readonly System.Version _version = typeof(ThisAssembly).Assembly.GetName().Version ?? new System.Version(0, 0, 0);

    public static partial class Git
    {
        public static readonly string Tag = "";
    }

    public static partial class GitVersion
    {
        public static readonly string Major = _version.Major.ToString();
        public static readonly string Minor = _version.Minor.ToString();
        public static readonly string Patch = _version.Build.ToString();
    }
}
