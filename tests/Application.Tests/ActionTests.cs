/*
 * Runs the application's actions end to end through TestApp instances, on real project files and
 * on archives that Archives writes into a temporary folder. Each test makes its own project folder
 * with Dir, starts an app with CreateProject or NewApp, and sets the Answers and Windows doubles
 * before it calls an action, since the action reads them while it runs. It then checks the project
 * through a unit of work, the dialog messages that Windows collected, or the files the action
 * wrote. Every app is kept in _apps so that Dispose can close all of them before it deletes the
 * folder.
 */
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.ProjectItemActions;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using Microsoft.Extensions.DependencyInjection;

namespace Application.Tests;

/// The project's jobs through the actions, on the real infrastructure (SQLite project files, the archive tool).
public sealed class ActionTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so each test gets its own temporary
    /// directory, and Dispose removes that directory recursively.
    /// </summary>
    readonly string _dir = Directory.CreateTempSubdirectory("app-tests-").FullName;
    readonly List<TestApp> _apps = new();

    public void Dispose()
    {
        // The apps are disposed before the directory is deleted, so each one closes its open
        // project and deletes its own home folder first.
        _apps.ForEach(app => app.Dispose());
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// CreateDirectory returns the existing directory without an error, so calling Dir twice with
    /// the same name gives the same full path.
    /// </summary>
    string Dir(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;

    TestApp NewApp(params string[] arguments)
    {
        var app = new TestApp(arguments);
        // Keeping every app here ties its lifetime to the test, including the second apps that
        // reopen a project.
        _apps.Add(app);
        return app;
    }

    /// A new app with a project created by OpenProjectAction in the (empty) folder.
    async Task<TestApp> CreateProject(string folder)
    {
        var app = NewApp();
        app.Answers.ProjectDirectory = folder;
        await app.Get<IOpenProjectAction>().ExecuteAsync();
        // The assertion message joins the error dialogs that Windows recorded, so a failed open
        // shows why it failed.
        Assert.True(app.Context.ProjectContextIsSet, string.Join("\n", app.Windows.Errors));
        return app;
    }

    async Task Import(TestApp app, string archive)
    {
        // The Windows double's archive picker returns this list with a null-forgiving operator, so
        // it has to be set before the action asks for it.
        app.Windows.ArchivesToImport = new[] { archive };
        await app.Get<IImportRecordingsAction>().ExecuteAsync();
    }

    /// <summary>
    /// Each archive holds two recordings: "cal", a calibration recording with 1.0 nA dips, and
    /// "sample", a sample recording with 0.6 nA dips. It is written as run.idf2 in the given
    /// folder.
    /// </summary>
    static string Archive(string dir) => Archives.Create(dir, "run.idf2", ("cal", true), ("sample", false));

    [Fact]
    public async Task CreateImportSaveAndReopen()
    {
        string folder = Dir("Beads");
        TestApp app = await CreateProject(folder);
        // The project takes its name from the folder it was created in.
        Assert.Equal("Beads", app.Context.ProjectName);

        await Import(app, Archive(_dir));
        Assert.True(app.Windows.Errors.Count == 0, string.Join("\n", app.Windows.Errors));
        Assert.Equal(new[] { "cal", "sample" }, app.Recordings().Select(r => r.SampleName).Order());
        // Each imported recording must have at least one blockade detected among the dips that
        // Archives drew into its trace.
        Assert.All(app.Recordings(), r => Assert.True(app.Item(uow => uow.BlockadeRepository.GetBlockadeCountFromRecording(r)) > 0));
        Assert.True(app.Context.HasUnsavedChanges);

        await app.Get<SaveProjectAction>().ExecuteAsync();
        Assert.False(app.Context.HasUnsavedChanges);
        app.Context.CloseCurrentProject();

        // A second app that starts from nothing shows that the recordings were saved to disk and
        // not only kept in the first app's memory.
        TestApp reopened = NewApp();
        reopened.Answers.ProjectDirectory = folder;
        await reopened.Get<IOpenProjectAction>().ExecuteAsync();
        Assert.Equal("Beads", reopened.Context.ProjectName);
        Assert.Equal(2, reopened.Recordings().Count);
    }

    [Fact]
    public async Task Startup_OpensTheProjectGivenAsTheFirstArgument()
    {
        string folder = Dir("Startup");
        TestApp app = await CreateProject(folder);
        await app.Get<SaveProjectAction>().ExecuteAsync();
        app.Context.CloseCurrentProject();

        // The saved project file is passed as the first program argument, and the TestApp
        // constructor runs the startup routine with it, so no answer is set for the directory
        // prompt. Single also checks that saving wrote exactly one project file.
        TestApp started = NewApp(Directory.GetFiles(folder, "*.Idsproj").Single());

        Assert.Equal("Startup", started.Context.ProjectName);
    }

    [Fact]
    public async Task OpenProject_AsksWhichProjectWhenTheFolderHoldsSeveral()
    {
        string folder = Dir("Several");
        TestApp app = await CreateProject(folder);
        await app.Get<SaveProjectAction>().ExecuteAsync();
        app.Context.CloseCurrentProject();
        string project = Directory.GetFiles(folder, "*.Idsproj").Single();
        // The copy leaves two project files in the folder, so the open action has to ask through
        // the select-project-from-multiple prompt.
        File.Copy(project, Path.Combine(folder, "Other.Idsproj"));

        TestApp reopened = NewApp();
        reopened.Answers.ProjectDirectory = folder;
        List<string>? offered = null;
        // The answer records the offered paths and picks the copy; Single throws if the copy is
        // not among them.
        reopened.Answers.ChooseProject = paths => (offered = paths.ToList()).Single(p => p.EndsWith("Other.Idsproj"));
        await reopened.Get<IOpenProjectAction>().ExecuteAsync();

        // If the prompt was never called, offered is still null and this line throws, which fails
        // the test.
        Assert.Equal(2, offered!.Count);
        Assert.True(reopened.Context.ProjectContextIsSet);
    }

    [Fact]
    public async Task ArchivesBesideANewProject_AreOfferedForImport()
    {
        string folder = Dir("WithArchive");
        // The archive is written into the folder before the project exists, and ChooseArchives
        // accepts every offered path, so the open action imports it without the Import helper.
        Archive(folder);
        TestApp app = NewApp();
        app.Answers.ProjectDirectory = folder;
        app.Answers.ChooseArchives = paths => paths.ToList();
        await app.Get<IOpenProjectAction>().ExecuteAsync();

        Assert.Equal(2, app.Recordings().Count);
    }

    [Fact]
    public async Task ImportingAnArchiveAgain_SkipsItsRecordingsAsDuplicates()
    {
        TestApp app = await CreateProject(Dir("Dup"));
        string archive = Archive(_dir);

        // the ribbon's Import Recordings, twice
        await Import(app, archive);
        // The second import of the same archive adds nothing, and the skipped recordings are
        // reported through an error dialog, which the double records in Errors.
        await Import(app, archive);

        Assert.Equal(2, app.Recordings().Count);
        Assert.Contains(app.Windows.Errors, e => e.Contains("Skipped 2 recording(s)"));
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public async Task CancelledImport_KeepsOrRemovesWhatWasImportedBeforeTheCancel(bool keep, int recordingsLeft)
    {
        TestApp app = await CreateProject(Dir("Cancel"));
        using var cancellation = new CancellationTokenSource();
        // the user cancels while the second recording is being read
        app.Windows.OnLoadingText = text => { if (text.Contains("Recording 2 of 2")) cancellation.Cancel(); };
        // Answers returns this value to the keep-cancelled-import prompt and counts how many times
        // that prompt is called.
        app.Answers.KeepCancelledImport = keep;

        ImportProblems? problems = await app.Get<IImportRecordingsAction>()
            .ImportArchiveFilesAsync(new[] { Archive(_dir) }, checkForDuplicates: false, cancellation.Token);

        // In both cases the cancelled import returns no problems; the count of prompt calls shows
        // the user was asked exactly once.
        Assert.Null(problems);
        Assert.Equal(1, app.Answers.KeepCancelledImportAsked);
        Assert.Equal(recordingsLeft, app.Recordings().Count);
    }

    /// Calibrates the imported sample recording against the calibration recording, as the user sets it up in the prompt.
    static async Task Calibrate(TestApp app)
    {
        // Both recordings, cal and sample, are added to the selection. The prompt answer returns
        // this same object, so the action sees the name and the selection set here.
        var config = new UserDefinedCalibrationConfig(app.Get<WellaRia.Services.ProjectItem.IProjectItemHandleService>())
        {
            CalibratedMeasurementName = "Calibrated"
        };
        foreach (var recording in app.Recordings())
            config.AddHandleToSelection(app.Handle(recording));
        app.Answers.Calibration = () => config;
        await app.Get<CalibrateAction>().ExecuteAsync();
    }

    [Fact]
    public async Task Calibrate_MakesTheCalibratedMeasurement_AndItsRecordingsCanNoLongerBeEditedOrDeleted()
    {
        TestApp app = await CreateProject(Dir("Calibrate"));
        await Import(app, Archive(_dir));

        await Calibrate(app);

        Assert.Empty(app.Windows.Errors);
        var calibrated = app.Item(uow => uow.CalibratedMeasurementRepository.GetAll().ToList()).Single();
        Assert.Equal("Calibrated", calibrated.Name);
        // The two recordings become one sample measurement and one calibration measurement, so the
        // sum is 2.
        Assert.Equal(2, app.Item(uow => uow.MeasurementRepository.GetAllSampleMeasurements().Count() + uow.MeasurementRepository.GetAllCalibrationMeasurements().Count()));
        Assert.True(app.Item(uow => uow.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibrated)) > 0);
        // the sample's concentration: its blockade rate over the calibration's (both at one pressure), times the
        // calibration's raw concentration over its dilution; the recordings are 1 s long, so the blockade times are fractions of a second
        Recording calibration = app.Recordings().Single(r => r.SampleName == "cal");
        Recording sample = app.Recordings().Single(r => r.SampleName == "sample");
        double Rate(Recording recording) => app.Item(uow => uow.BlockadeRepository.GetBlockadeFreqFromRecording(recording));
        // For example, equal blockade rates with a raw concentration of 1e9 and a dilution factor
        // of 10 give 1 × 1e9 / 10 = 1e8.
        double expected = Rate(sample) / Rate(calibration) * calibration.CalibrationRawConcentration_pPerMl / calibration.DilutionFactor;
        double concentration = app.Item(uow => uow.ParticleRepository.GetParticleConcentrationFromCalibratedMeasurement(calibrated));
        // This is checked first so that a zero rate giving NaN or infinity fails with the value in
        // the message and not at the tolerance comparison.
        Assert.True(double.IsFinite(concentration), $"concentration {concentration}");
        // The tolerance is relative, expected × 1e-9, so the two values must agree to about nine
        // significant digits.
        Assert.Equal(expected, concentration, expected * 1e-9);

        // The sample recording is now used by the calibrated measurement, which is what disables
        // the edit and delete actions for it.
        app.Select(sample);
        Assert.False(app.Get<EditRecordingAction>().CanExecute());
        Assert.False(app.Get<DeleteProjectItemAction>().CanExecute());
    }

    [Fact]
    public async Task DeleteRecording_RemovesAnUnusedRecording()
    {
        TestApp app = await CreateProject(Dir("Delete"));
        await Import(app, Archive(_dir));
        // No calibration uses this recording, so delete is allowed, and ConfirmDelete, which
        // defaults to true, answers the confirm prompt.
        app.Select(app.Recordings().First());

        Assert.True(app.Get<DeleteProjectItemAction>().CanExecute());
        await app.Get<DeleteProjectItemAction>().ExecuteAsync();

        Assert.Single(app.Recordings());
    }

    [Theory]
    [InlineData(PredicateProperty.BlockadeMagnitude_nA, true)]
    [InlineData(PredicateProperty.ParticleDiameter_nM, false)]
    public async Task RecordingFilter_TakesBlockadePropertiesOnly(PredicateProperty property, bool accepted)
    {
        TestApp app = await CreateProject(Dir("Filter"));
        await Import(app, Archive(_dir));
        Recording recording = app.Recordings().First();
        app.Select(recording);
        app.Answers.DefineFilter = configuration =>
            new UserDefinedRecordingFilterConfiguration(new() { new RecordingFilterClause(property, PredicateOperationType.GreaterThan, 0.1) });

        await app.Get<SetRecordingFilterAction>().ExecuteAsync();

        var filter = app.Item(uow => uow.RecordingRepository.Get(recording.Id).Filter);
        Assert.Equal(accepted ? 1 : 0, filter?.UserDefinedClauses.Count() ?? 0);
        Assert.Equal(accepted, app.Windows.Errors.Count == 0);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ExportAllStatistics_WritesTheRecordingAndCalibratedMeasurementCsvs(bool calibrated)
    {
        TestApp app = await CreateProject(Dir("Export"));
        await Import(app, Archive(_dir));
        if (calibrated) await Calibrate(app);
        app.Answers.StatisticsDirectory = Dir("out");

        await app.Get<ExportAllStatisticsAction>().ExecuteAsync();

        Assert.True(app.Windows.Errors.Count == 0, string.Join("\n", app.Windows.Errors));
        var files = Directory.GetFiles(app.Answers.StatisticsDirectory).Select(Path.GetFileName).ToList();
        Assert.Contains(files, f => f!.StartsWith("Export Recordings "));
        Assert.Contains(files, f => f!.StartsWith("Export Calibrated Measurements "));
        // Single also checks that exactly one exported file matches *Recordings*.
        Assert.Contains("sample", File.ReadAllText(Directory.GetFiles(app.Answers.StatisticsDirectory, "*Recordings*").Single()));
    }

    [Fact]
    public async Task ExportBlockadeSummaryCsv_WritesTheMetadataAndOneRowPerBlockadeOfTheItem()
    {
        TestApp app = await CreateProject(Dir("Summary"));
        await Import(app, Archive(_dir));
        Recording recording = app.Recordings().Single(r => r.SampleName == "sample");
        // The widget context factory is built by ActivatorUtilities from the app's container. The
        // summary then holds only the sample recording.
        var summary = ActivatorUtilities.CreateInstance<IdsInfrastructure.Services.Widget.WidgetContextFactory>(app.Services).CreateBlockadeSummaryWidgetContext();
        summary.AddProjectItemToContext(app.Handle(recording));
        // ExportAnswers returns this fixed path to the CSV path prompt.
        var user = new ExportAnswers(Path.Combine(_dir, "summary.csv"));

        await new Application.Services.Actions.WidgetActions.ExportBlockadeSummaryCsvAction(summary, user, app.Windows).ExportToCsvAsync();

        Assert.True(app.Windows.Errors.Count == 0, string.Join("\n", app.Windows.Errors));
        string[] lines = File.ReadAllLines(user.Path);
        Assert.Equal("# Project Item Name: sample", lines[0]);
        // The lines that do not start with '#' are one header row plus one row per blockade; for
        // example, 20 blockades give 21 such lines, and 21 − 1 = 20.
        Assert.Equal(app.Item(uow => uow.BlockadeRepository.GetBlockadeCountFromRecording(recording)), lines.Count(l => !l.StartsWith('#')) - 1);
    }

    [Fact]
    public async Task GenerateReport_WritesThePdfOfTheSelectedCalibratedMeasurement_ThenOpensIt()
    {
        TestApp app = await CreateProject(Dir("Report"));
        await Import(app, Archive(_dir));
        await Calibrate(app);
        app.Select(app.Item(uow => uow.CalibratedMeasurementRepository.GetAll().Single()));
        var user = new ExportAnswers(Path.Combine(_dir, "report.pdf"));
        // the user's answers stand for the path prompt and the system's PDF viewer; the histograms are drawn by the GUI's service
        var action = ActivatorUtilities.CreateInstance<GenerateCalibratedMeasurementReportAction>(app.Services, user, user,
            ActivatorUtilities.CreateInstance<GUI.Services.Reports.ReportHistogramImageService>(app.Services));

        await action.ExecuteAsync();

        Assert.True(app.Windows.Errors.Count == 0, string.Join("\n", app.Windows.Errors));
        // The launcher double records the file it was asked to open, which shows the action opened
        // the PDF it wrote.
        Assert.Equal(user.Path, user.Opened);
        using var pdf = PdfSharpCore.Pdf.IO.PdfReader.Open(user.Path, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import);
        Assert.Equal(1, pdf.PageCount);
        string text = PageText(pdf.Pages[0]);
        Assert.Contains("Calibrated", text); // the title: the calibrated measurement's name
        Assert.Contains("sample", text); // the recording overview
        Assert.Contains("should be ≥300.", text); // the warnings: the test recordings have fewer particles
        // An /XObject entry among the page resources means an external object such as an image is
        // on the page.
        Assert.Contains("/XObject", pdf.Pages[0].Resources.Elements.Keys); // the size histogram
    }

    /// The page's words: the text is written in glyph ids (Unicode fonts), read back through each font's ToUnicode map.
    static string PageText(PdfSharpCore.Pdf.PdfPage page)
    {
        var fonts = page.Resources.Elements.GetDictionary("/Font")!;
        var words = new List<string>();
        Dictionary<string, string> map = new();
        // Latin1 maps each byte to one char, so the raw content bytes come back unchanged for the
        // regular expressions below.
        string content = System.Text.Encoding.Latin1.GetString(page.Contents.CreateSingleContent().Stream.UnfilteredValue);
        // Matches font selections such as "/F1 12 Tf" (group 1) and hex text runs such as
        // "<00030004> Tj" (group 2), in page order, so each run is read with the font selected
        // before it.
        foreach (System.Text.RegularExpressions.Match op in System.Text.RegularExpressions.Regex.Matches(content, @"(/\w+) [\d.]+ Tf|<([0-9A-F]+)> Tj"))
        {
            if (op.Groups[1].Success)
            {
                // On a font selection, the map is rebuilt from that font's ToUnicode stream, so
                // the runs that follow are read with the glyph ids of the current font.
                var toUnicode = (PdfSharpCore.Pdf.PdfDictionary)((PdfSharpCore.Pdf.PdfDictionary)fonts.Elements.GetReference(op.Groups[1].Value)!.Value).Elements.GetReference("/ToUnicode")!.Value;
                // Each entry "<src><src><dst>" maps the first 4-digit code to the character with
                // code dst; for example, "<0003><0003><0041>" maps "0003" to "A".
                map = System.Text.RegularExpressions.Regex.Matches(System.Text.Encoding.Latin1.GetString(toUnicode.Stream.UnfilteredValue), "<(\\w{4})><\\w{4}><(\\w{4})>")
                    .ToDictionary(m => m.Groups[1].Value, m => ((char)Convert.ToInt32(m.Groups[2].Value, 16)).ToString());
            }
            else
                words.Add(string.Concat(op.Groups[2].Value.Chunk(4).Select(glyph => map[new string(glyph)])));
        }
        // Runs are joined with spaces, so a Contains check can match text that spans several runs.
        return string.Join(" ", words);
    }

    /// <summary>
    /// One object answers both path prompts and the file launcher. Both PromptUserAsync overloads
    /// return the constructor's path, and OpenFileAsync only records the file and returns false.
    /// </summary>
    sealed class ExportAnswers(string path) : Application.Services.Actions.UserInputPrompts.IUserSelectBlockadeSummaryCsvPathPrompt,
        Application.Services.Actions.UserInputPrompts.IUserSelectReportPdfPathPrompt, IdsInfrastructure.Services.Windows.IFileLauncherService
    {
        public string Path => path;
        public string? Opened;
        public Task<string?> PromptUserAsync() => Task.FromResult<string?>(path);
        public Task<string?> PromptUserAsync(string suggestedFileName) => Task.FromResult<string?>(path);
        public Task<bool> OpenFileAsync(string file) { Opened = file; return Task.FromResult(false); }
    }
}
