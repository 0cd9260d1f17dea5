/*
 * Tests the archive layer: ArchiveFileFactory with a LannerelArchiveFileManager creates, opens,
 * converts, copies, moves and deletes archive files, and ArchiveContents extracted from them gives
 * back recordings. xunit makes a new instance for each test, so each test gets its own temporary
 * folder, which Dispose deletes. WriteAndAdd writes a vcax sample file and a details XML for
 * either the Gen2 or the Exoid format and adds both to an archive. AssertRecording then compares a
 * returned recording with ExpectedInfo, ExpectedTrace and the shared Samples. AddRaw writes
 * arbitrary bytes into an archive through the manager directly, which is how damaged recordings
 * and marker files are planted.
 */
using System.IO.Abstractions;
using SolFS;
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.Archive;
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;

namespace ValmemexCommon.Tests;

/// Archives are written and read through the real LannerelArchiveManager.exe, started as a child process.
public sealed class ArchiveFileTests : IDisposable
{
    /// <summary>
    /// 1000 sine values, written into every vcax and expected back exactly.
    /// </summary>
    private static readonly float[] Samples = Enumerable.Range(0, 1000).Select(i => (float)Math.Sin(i / 10.0)).ToArray();
    /// <summary>
    /// Written as SrRecordTime in the details and expected back as RecordingTimestamp.
    /// </summary>
    private static readonly DateTime RecordTime = new(2024, 5, 6, 7, 8, 9);

    private readonly string _dir = Directory.CreateTempSubdirectory("valmemex-tests-").FullName;
    private readonly ValmemexFileHandleService _handles = new();
    private readonly LannerelArchiveFileManager _manager = new();
    private readonly ArchiveFileFactory _factory;

    public ArchiveFileTests()
    {
        // The src folder must exist before WriteAndAdd and AddRaw write their source files into
        // it.
        _factory = new ArchiveFileFactory(_handles, _manager);
        Directory.CreateDirectory(P("src"));
    }

    public void Dispose() => Directory.Delete(_dir, true);

    private string P(string name) => Path.Combine(_dir, name);

    /// <summary>
    /// Mirrors the details that WriteAndAdd writes: SrExperiment comes back as InvestigationId,
    /// SrAperture as NanoporeId, SrSize as the particle diameter, and the name as SampleName.
    /// </summary>
    private static RecordingInfo ExpectedInfo(string name, bool gen2) => new()
    {
        DeviceType = gen2 ? "NPS" : "Exoid", DeviceId = "D-7", ElectrolyteName = "PBS", InvestigationId = "Inv-1",
        SampleName = name, Type = RecordingInfo.RecordingType.Calibration, CalibrationParticleDiameter_nm = 200,
        CalibrationRawConcentration_pPerMl = 1e9, DilutionFactor = 10, NanoporeId = "NP200", RecordingTimestamp = RecordTime
    };

    /// <summary>
    /// The Exoid values follow the settings written in WriteAndAdd: ClampVoltage -100 gives the
    /// bias, AppliedPressure 500 the pressure, AppliedStretch 45.5 the stretch, and SampleRate 250
    /// gives 250_000 Hz. For Gen2, SetVoltage_mV -120 and ApsPressure_Pa 800 give the bias and the
    /// pressure.
    /// </summary>
    private static TraceInfo ExpectedTrace(bool gen2) => gen2
        ? new TraceInfo { RecordingBias = -120, RecordingPressure = 800, RecordingStretch = 38, SampleFrequency_Hz = 250_000 }
        : new TraceInfo { RecordingBias = -100, RecordingPressure = 500, RecordingStretch = 45.5f, SampleFrequency_Hz = 250_000 };

    /// Writes src/<name>.vcax and src/<name>_details.xml with the project's writers and adds them to the archive.
    private (IVcaxFile Vcax, IGen2RecordingDetailsXmlV1File Details) WriteAndAdd(IArchiveFile archive, string name, bool gen2)
    {
        var fs = new FileSystem();
        string vcaxPath = P($"src/{name}.vcax");
        IVcaxFile vcax = gen2
            ? new Gen2VcaxV1Factory(_handles, new VcaxFileHeaderService<Gen2VcaxV1Header>(fs), fs).CreateAndOpen(
                new Gen2VcaxV1HeaderBuilder
                {
                    FirmwareVersion = "1.2", ProductId = "NPS-1", SetVoltage_mV = -120, SampleRate_kHz = 250, CurrentRange_nA = 10,
                    ControlSuiteVersion = "2.0", InternalTemperatureAtStart_C = 25, ApsPressure_Pa = 800, LidClosed = true,
                    VcaSerialNumber = "V-1", VcaFirmware = "F-1", InputFilter = 1, BackgroundSampleRate = 1
                }.Create(), vcaxPath)
            : new ExoidVcaxFactory(_handles, fs, new VcaxFileHeaderService<ExoidSettings>(fs)).CreateAndOpen(
                new ExoidSettings(null, new ApsSettings { AppliedPressure = 500 }, new DeltaSettings { AppliedStretch = 45.5f }, null,
                    "F-1", "V-1", new VcaSettings { ClampVoltage = -100, SampleRate = 250 }, null), vcaxPath);
        // WriteSamples reports success as a bool.
        Assert.True(vcax.WriteSamples(Samples, Samples.Length));

        var details = new Gen2RecoringDetailsXmlV1Builder(new Gen2RecordingDetailsFactory())
        {
            SrAperture = "NP200", SrDilution = 10, SrElectrolyteID = "PBS", SrExperiment = "Inv-1", SrFileName = name, SrPressure = 0,
            SrRawConcentration = 1e9, SrSampleId = name, SrSize = 200, SrType = SaveRecordType.Calibration, SrMembraneCharge = 0,
            SrParticleCharge = 0, PressureIsPa = true, SrRecordTime = RecordTime, SrGuid = Guid.NewGuid(), Gain = 1,
            RawFile = name + ".vcax", DeviceId = "D-7", DeviceType = gen2 ? DeviceType.NPS : DeviceType.Exoid, Warnings = new()
        }.Create(P($"src/{name}_details.xml"));

        // Both files are returned still open, so a caller can inspect the vcax handle and update
        // the details; AddRecording disposes them instead.
        archive.AddRecording(vcax, details);
        return (vcax, details);
    }

    private void AddRecording(IArchiveFile archive, string name, bool gen2)
    {
        var (vcax, details) = WriteAndAdd(archive, name, gen2);
        vcax.Dispose();
        details.Dispose();
    }

    /// Puts the given bytes into the archive through the tool's add --handle, as AddRecording does.
    private void AddRaw(string archivePath, string destination, byte[] content)
    {
        // The source file is named after the destination's file name plus .raw and is kept in src.
        string source = P("src/" + Path.GetFileName(destination) + ".raw");
        File.WriteAllBytes(source, content);
        using var stream = File.OpenRead(source);
        // The stream's raw OS handle goes to the tool; the stream stays open until this method
        // returns.
        _manager.AddFileToArchive(archivePath, destination, stream.SafeFileHandle.DangerousGetHandle());
    }

    private static void AssertRecording(IRawRecordingContents recording, string name, bool gen2)
    {
        // strict: true makes the comparison fail on a member present on only one side, not just on
        // differing values.
        Assert.Equivalent(ExpectedInfo(name, gen2), recording.GetRecordingInfo(), strict: true);
        Assert.Equivalent(ExpectedTrace(gen2), recording.GetTraceInfo(), strict: true);
        // One batch of up to 4096 samples is larger than the 1000 written, so a single call must
        // return them all.
        Assert.Equal(Samples.Length, recording.GetTraceSamples().ReadNextBatch(4096, out var samples));
        Assert.Equal(Samples, samples);
    }

    [Theory]
    [InlineData(false, "a.lannerel")]
    [InlineData(true, "a.idf2")]
    public void CreatedArchive_GivesBackWhatWasAdded(bool gen2, string fileName)
    {
        // A Gen2 recording goes into a Pulsoid archive (.idf2) and an Exoid recording into an
        // Exoid archive (.lannerel).
        using (IArchiveFile created = gen2 ? _factory.CreateNewPulsoidArchive(P(fileName)) : _factory.CreateNewExoidArchive(P(fileName)))
        {
            var (vcax, details) = WriteAndAdd(created, "rec1", gen2);
            if (OperatingSystem.IsLinux())
            {
                // the handle was inheritable only while the tool started
                Assert.True(IsCloseOnExec(vcax.InheritableFileHandle));
            }
            vcax.Dispose();
            // Changes the details file after it was added and reopens it from disk to check that
            // the change was written there.
            SaveRecord updated = details.GetData();
            updated.SrNotes = "updated";
            ((Gen2RecordingDetailsXmlV1File)details).Update(updated);
            string detailsPath = details.GetPath();
            details.Dispose();
            using (var reopened = new Gen2RecordingDetailsFactory().Open(detailsPath))
                Assert.Equal("updated", reopened.GetData().SrNotes);
            AddRecording(created, "rec2", gen2);
        }

        using IArchiveFile archive = _factory.Open(P(fileName));
        // Open decides the archive type from the file itself, so a Gen2 archive must not come back
        // as an Exoid one.
        Assert.Equal(gen2, archive is not IExoidLannerelArchiveFile);
        using ArchiveContents contents = archive.ExtractArchiveContents();
        Assert.Equal(0, contents.InvalidRecordingsCount);
        // The names are sorted, so the order in which the archive returns recordings does not
        // matter.
        Assert.Equal(new[] { "rec1", "rec2" }, contents.RawRecordings.Select(r => r.GetRecordingInfo().SampleName).Order());
        foreach (var recording in contents.RawRecordings)
        {
            AssertRecording(recording, recording.GetRecordingInfo().SampleName, gen2);
        }
    }

    private static bool IsCloseOnExec(IntPtr fd)
    {
        // The fdinfo "flags:" line holds an octal number; [6..] drops the "flags:" prefix.
        string flags = File.ReadLines($"/proc/self/fdinfo/{fd}").First(l => l.StartsWith("flags:"))[6..].Trim();
        // For example, flags 02100002 in octal is 524288 + 32768 + 2, and since 524288 is 0x80000
        // the result is true.
        return (Convert.ToInt32(flags, 8) & 0x80000) != 0; // O_CLOEXEC
    }

    [Fact]
    public void DamagedRecordings_AreCountedAsInvalid_OthersStillComeBack()
    {
        string path = P("a.lannerel");
        using IArchiveFile archive = _factory.CreateNewExoidArchive(path);
        AddRecording(archive, "good", gen2: false);
        byte[] goodVcax = File.ReadAllBytes(P("src/good.vcax"));
        byte[] goodDetails = File.ReadAllBytes(P("src/good_details.xml"));
        // The first damaged recording has a vcax cut to 10 bytes with intact details; the second
        // has a complete vcax with its details XML cut in half. Each counts as one invalid
        // recording.
        AddRaw(path, "RawData/truncated.vcax", goodVcax[..10]);
        AddRaw(path, "RawData/truncated_details.xml", goodDetails);
        AddRaw(path, "RawData/badxml.vcax", goodVcax);
        AddRaw(path, "RawData/badxml_details.xml", goodDetails[..(goodDetails.Length / 2)]);

        using ArchiveContents contents = archive.ExtractArchiveContents();

        Assert.Equal(2, contents.InvalidRecordingsCount);
        AssertRecording(Assert.Single(contents.RawRecordings), "good", gen2: false);
    }

    [Fact]
    public void ArchiveWith4096BytePages_IsConvertedForFasterReading()
    {
        string path = P("small.lannerel");
        // Builds a storage with 4096-byte pages and the two folders directly with SolFS, so Open
        // gets an archive that the factory did not create.
        using (var storage = new SolFSStorage { FileName = path, PageSize = 4096 })
        {
            storage.Open(StorageOpenMode.CreateNew);
            storage.CreateDirectory("Processed");
            storage.CreateDirectory("RawData");
        }
        using (IArchiveFile archive = _factory.Open(path))
        {
            AddRecording(archive, "rec", gen2: false);
            Assert.True(archive.CanBeConvertedForFasterReading);
            archive.ConvertForFasterReading();
        }

        using IArchiveFile converted = _factory.Open(path);
        Assert.False(converted.CanBeConvertedForFasterReading);
        // After conversion the page size must read 65536, and the recording must still come back
        // intact.
        Assert.Equal(65536, _manager.GetPageSize(path));
        using ArchiveContents contents = converted.ExtractArchiveContents();
        AssertRecording(Assert.Single(contents.RawRecordings), "rec", gen2: false);
    }

    [Fact]
    public void CopyTo_TryMoveTo_DisposeAndDelete()
    {
        string path = P("a.idf2");
        string copyDir = Directory.CreateDirectory(P("copy")).FullName;
        string moveDir = Directory.CreateDirectory(P("moved")).FullName;
        using (IArchiveFile archive = _factory.CreateNewPulsoidArchive(path))
        {
            AddRecording(archive, "rec", gen2: true);
            archive.CopyTo(copyDir);
            // The second copy to the same folder must throw IOException.
            Assert.Throws<IOException>(() => archive.CopyTo(copyDir)); // an existing copy is never overwritten
            // A successful move reports the new path, and the original path no longer exists.
            Assert.True(archive.TryMoveTo(moveDir, out var movedPath));
            Assert.Equal(Path.Combine(moveDir, "a.idf2"), movedPath);
            Assert.False(File.Exists(path));
        }

        // Not in a using block, because DisposeAndDelete below ends this archive and removes its
        // file.
        IArchiveFile copy = _factory.Open(Path.Combine(copyDir, "a.idf2"));
        // Fails because the moved archive already sits in moveDir under the same name.
        Assert.False(copy.TryMoveTo(moveDir, out _)); // a file of that name is already there
        using (ArchiveContents contents = copy.ExtractArchiveContents())
        {
            AssertRecording(Assert.Single(contents.RawRecordings), "rec", gen2: true);
        }
        copy.DisposeAndDelete();
        Assert.False(File.Exists(Path.Combine(copyDir, "a.idf2")));
        Assert.True(File.Exists(Path.Combine(moveDir, "a.idf2")));
    }

    [Fact]
    public void IsProcessedByIds1_WhenTheArchiveHoldsAnIds1AnalysisFile()
    {
        string path = P("a.lannerel");
        using var archive = Assert.IsAssignableFrom<IExoidLannerelArchiveFile>(_factory.CreateNewExoidArchive(path));
        Assert.False(archive.IsProcessedByIds1());
        // Writing any file at Processed/AnalysisGroup.igfx2 is enough for the archive to count as
        // processed.
        AddRaw(path, "Processed/AnalysisGroup.igfx2", new byte[] { 1, 2, 3 });
        Assert.True(archive.IsProcessedByIds1());
    }

    [Fact]
    public void ArchivePathsWithTheWrongExtension_AreRefused()
    {
        Assert.Throws<InvalidOperationException>(() => _factory.Open(P("a.zip")));
        Assert.Throws<InvalidOperationException>(() => _factory.CreateNewExoidArchive(P("a.idf2")));
        Assert.Throws<InvalidOperationException>(() => _factory.CreateNewPulsoidArchive(P("a.lannerel")));
        // EnumerateFiles lists only files, not the src folder, so this shows that none of the
        // refused calls left a file behind.
        Assert.Empty(Directory.EnumerateFiles(_dir));
    }
}
