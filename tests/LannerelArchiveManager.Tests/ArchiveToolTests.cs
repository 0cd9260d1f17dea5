/*
 * Exercises the built LannerelArchiveManager executable as a child process and checks its exit
 * codes and standard output. Each test works in its own temporary folder. A shared helper builds
 * an archive holding four files: two are added by path, one through a file descriptor inherited
 * from a shell, and one under a destination written with a backslash. The tests then cover create,
 * extract, page-size, convert and wrong usage, and compare extracted bytes with the sources.
 */
using System.Diagnostics;

namespace LannerelArchiveManager.Tests;

// Runs the built archive tool as a process, as the GUI does, on archives made in a temporary folder.
public sealed class ArchiveToolTests : IDisposable
{
    /// <summary>
    /// The tool is expected to be copied next to the test assembly.
    /// </summary>
    private static readonly string Tool = Path.Combine(AppContext.BaseDirectory, "LannerelArchiveManager.exe");
    private readonly string _dir = Directory.CreateTempSubdirectory("lam-tests-").FullName;
    private readonly string _archive;

    public ArchiveToolTests() => _archive = Path.Combine(_dir, "a.lannerel");

    public void Dispose() => Directory.Delete(_dir, true);

    private static (int ExitCode, string Output) Run(string fileName, params string[] args)
    {
        // Arguments go through ArgumentList, so each one reaches the tool as a single argument
        // with no quoting.
        var startInfo = new ProcessStartInfo(fileName) { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in args) startInfo.ArgumentList.Add(arg);
        using var process = Process.Start(startInfo)!;
        // Standard output is read to the end before WaitForExit, so a full pipe buffer cannot
        // stall the child while the test waits for it.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    private static (int ExitCode, string Output) RunTool(params string[] args) => Run(Tool, args);

    // Random content over several 64 KiB pages, not a whole number of them.
    private string MakeFile(string name, int length)
    {
        byte[] bytes = new byte[length];
        // Seeding with the length makes the content repeatable. For example, 300_001 bytes fill
        // four 65536-byte pages (262144 bytes) and leave 37857 bytes on a fifth.
        new Random(length).NextBytes(bytes);
        string path = Path.Combine(_dir, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    private string ExtractDir(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;

    // An archive holding x by path and y by a handle inherited from the parent, as `exec 3<y.vcax` then `... 3`.
    private string[] CreateArchiveWithTwoRecordings()
    {
        Assert.Equal(0, RunTool("create", _archive).ExitCode);
        string[] sources = { MakeFile("x.vcax", 300_001), MakeFile("x_details.xml", 900), MakeFile("y.vcax", 150_000), MakeFile("y_details.xml", 700) };
        Assert.Equal(0, RunTool("add", _archive, "RawData/x.vcax", sources[0]).ExitCode);
        Assert.Equal(0, RunTool("add", _archive, "RawData/x_details.xml", sources[1]).ExitCode);
        // In the shell, $0 is the tool, $1 is y.vcax and $2 is the archive. `exec 3<` opens y.vcax
        // as descriptor 3, then `exec` replaces the shell with the tool, which inherits descriptor
        // 3 and is given "3" as the handle.
        Assert.Equal(0, Run("/bin/sh", "-c", "exec 3<\"$1\" && exec \"$0\" add --handle \"$2\" RawData/y.vcax 3", Tool, sources[2], _archive).ExitCode);
        // The extract-all test expects this file back as y_details.xml, so the tool must take the
        // backslash as a path separator.
        Assert.Equal(0, RunTool("add", _archive, "RawData\\y_details.xml", sources[3]).ExitCode);
        return sources;
    }

    private static void AssertSameFiles(string[] sources, string directory)
    {
        // Files are compared by name directly in the output directory, so extraction must drop the
        // RawData/ prefix. The count check catches any extra file.
        Assert.Equal(sources.Length, Directory.GetFiles(directory).Length);
        foreach (string source in sources)
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(directory, Path.GetFileName(source))));
    }

    [Fact]
    public void Create_MakesMarkerAndFolders_AndRefusesAnExistingFile()
    {
        Assert.Equal(0, RunTool("create", _archive).ExitCode);

        string outDir = ExtractDir("out");
        // Extracting the "VCA" entry shows that create writes a marker file whose content is
        // "VCA".
        Assert.Equal(0, RunTool("extract", _archive, outDir, "VCA").ExitCode);
        Assert.Equal("VCA", File.ReadAllText(Path.Combine(outDir, "VCA")));
        // Adding under Processed/ succeeds only if create made that folder.
        Assert.Equal(0, RunTool("add", _archive, "Processed/p.bin", MakeFile("p.bin", 10)).ExitCode);
        Assert.Equal(1, RunTool("create", _archive).ExitCode);
    }

    [Fact]
    public void Add_ByPathAndByInheritedHandle_ExtractAllGivesBackEveryRecording()
    {
        string[] sources = CreateArchiveWithTwoRecordings();

        string outDir = ExtractDir("out");
        Assert.Equal(0, RunTool("extract", _archive, outDir).ExitCode);
        AssertSameFiles(sources, outDir);
    }

    [Fact]
    public void Extract_OneFile_AndAMissingFileExits1()
    {
        string[] sources = CreateArchiveWithTwoRecordings();

        string outDir = ExtractDir("out");
        Assert.Equal(0, RunTool("extract", _archive, outDir, "RawData/y.vcax").ExitCode);
        AssertSameFiles(new[] { sources[2] }, outDir);
        // A missing entry exits with 1 and leaves no empty output file behind.
        Assert.Equal(1, RunTool("extract", _archive, outDir, "RawData/missing.vcax").ExitCode);
        Assert.False(File.Exists(Path.Combine(outDir, "missing.vcax")));
    }

    [Fact]
    public void PageSize_AndConvert_RewriteWithLargerPagesKeepingEveryFile()
    {
        string[] sources = CreateArchiveWithTwoRecordings();
        // A newly created archive reports the 65536-byte page size.
        Assert.Equal((0, "65536\n"), RunTool("page-size", _archive));

        Assert.Equal((0, "converted 65536 -> 131072\n"), RunTool("convert", _archive, "131072"));
        // Converting to the current size succeeds with exit 0 but reports that nothing changed.
        Assert.Equal((0, "unchanged 131072\n"), RunTool("convert", _archive, "131072"));
        Assert.Equal((0, "131072\n"), RunTool("page-size", _archive));
        // After conversion, no temporary or backup file with the archive's name prefix is left
        // next to it.
        Assert.Equal(new[] { _archive }, Directory.GetFiles(_dir, "a.lannerel*"));

        string outDir = ExtractDir("out");
        Assert.Equal(0, RunTool("extract", _archive, outDir).ExitCode);
        AssertSameFiles(sources, outDir);
    }

    /// <summary>
    /// Each row has too few or too many arguments or an unknown command. The empty InlineData
    /// passes an empty argument array.
    /// </summary>
    [Theory]
    [InlineData]
    [InlineData("unknown")]
    [InlineData("create")]
    [InlineData("add", "a.lannerel", "RawData/x.vcax")]
    [InlineData("extract", "a.lannerel")]
    [InlineData("page-size")]
    [InlineData("convert", "a.lannerel", "131072", "extra")]
    public void UsageErrors_PrintUsageAndExit1(params string[] args)
    {
        var (exitCode, output) = RunTool(args);

        Assert.Equal(1, exitCode);
        Assert.Contains("Usage:", output);
    }
}
