/*
 * Writes an .idf2 archive for the tests with the project's own writers. For each (name,
 * calibration) pair it writes a .vcax sample file and a details XML into a src- folder beside the
 * archive, then adds both to the archive. Trace makes the samples, with dips of depth 1.0 for
 * calibration recordings and 0.6 for sample recordings. Trace uses a fixed seed, so every trace of
 * the same depth is the same on every run.
 */
using System.IO.Abstractions;
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.Archive;
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;

namespace Application.Tests;

/// Writes Gen2 archives (*.idf2) with the project's own writers: each recording is 1 s at 250 kHz, a 10 nA
/// baseline with a little noise and Lorentzian dips (blockades) of the given depth.
public static class Archives
{
    /// <summary>
    /// Every recording gets this same record time.
    /// </summary>
    static readonly DateTime RecordTime = new(2024, 5, 6, 7, 8, 9);

    public static string Create(string directory, string fileName, params (string Name, bool Calibration)[] recordings)
    {
        var handles = new ValmemexFileHandleService();
        var fs = new FileSystem();
        // The source folder is named after the archive file, so the recording files of archives
        // with different names in one directory stay apart.
        string source = Directory.CreateDirectory(Path.Combine(directory, "src-" + fileName)).FullName;
        string path = Path.Combine(directory, fileName);
        using IArchiveFile archive = new ArchiveFileFactory(handles, new LannerelArchiveFileManager()).CreateNewPulsoidArchive(path);
        foreach (var (name, calibration) in recordings)
        {
            using IVcaxFile vcax = new Gen2VcaxV1Factory(handles, new VcaxFileHeaderService<Gen2VcaxV1Header>(fs), fs).CreateAndOpen(
                new Gen2VcaxV1HeaderBuilder
                {
                    FirmwareVersion = "1.2", ProductId = "NPS-1", SetVoltage_mV = -120, SampleRate_kHz = 250, CurrentRange_nA = 10,
                    ControlSuiteVersion = "2.0", InternalTemperatureAtStart_C = 25, ApsPressure_Pa = 800, LidClosed = true,
                    VcaSerialNumber = "V-1", VcaFirmware = "F-1", InputFilter = 1, BackgroundSampleRate = 1
                }.Create(), Path.Combine(source, name + ".vcax"));
            float[] samples = Trace(calibration ? 1.0 : 0.6);
            vcax.WriteSamples(samples, samples.Length);
            using var details = new Gen2RecoringDetailsXmlV1Builder(new Gen2RecordingDetailsFactory())
            {
                SrAperture = "NP200", SrDilution = 10, SrElectrolyteID = "PBS", SrExperiment = "Inv-1", SrFileName = name, SrPressure = 0,
                SrRawConcentration = 1e9, SrSampleId = name, SrSize = 200, SrMembraneCharge = 0, SrParticleCharge = 0,
                SrType = calibration ? SaveRecordType.Calibration : SaveRecordType.Sample, PressureIsPa = true,
                SrRecordTime = RecordTime, SrGuid = Guid.NewGuid(), Gain = 1, RawFile = name + ".vcax", DeviceId = "D-7",
                DeviceType = DeviceType.NPS, Warnings = new()
            }.Create(Path.Combine(source, name + "_details.xml"));
            archive.AddRecording(vcax, details);
        }
        return path;
    }

    static float[] Trace(double depth)
    {
        const int length = 250_000, halfWidth = 5;
        // Seed 1 makes the noise the same on every run and for every recording.
        var random = new Random(1);
        var samples = new float[length];
        for (int i = 0; i < length; i++)
        {
            // This is the Box–Muller transform and gives standard normal noise; 1 − NextDouble
            // lies in (0, 1], so Log never receives 0.
            double noise = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
            double value = 10 + 0.05 * noise;
            // a dip every 5000 samples after the first 0.3 s, each a little deeper than the one before
            for (int centre = 75_000; centre < length - 2_500; centre += 5_000)
                value -= depth * (1 + centre / 1e6) * halfWidth * halfWidth / (Math.Pow(i - centre, 2) + halfWidth * halfWidth);
            samples[i] = (float)value;
        }
        return samples;
    }
}
