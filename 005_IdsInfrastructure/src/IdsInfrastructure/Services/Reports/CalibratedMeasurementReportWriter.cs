/*
 * Renders a calibrated measurement report to a PDF file on a background task. BuildDocument
 * assembles a MigraDoc document section by section in page order, and each Add* helper appends
 * headings, borderless layout tables or bordered data tables sized to an 18 cm text width.
 * PdfDocumentRenderer then turns the document into a PdfSharp document that is saved to the target
 * path. MigraDoc reads images only from files, so the logo and histogram PNG bytes are written to
 * temp files whose paths are collected in one shared list and deleted after rendering. A
 * process-wide, run-once setup installs an image loader and, on Linux, a file-based font resolver
 * before the first render.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using WellaRia.Other;
using WellaRia.Other.Reports;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;

namespace IdsInfrastructure.Services.Reports;

/// <summary>
/// Live PDF renderer for the calibrated measurement report (MigraDoc → PdfSharp).
/// Produces a multi-page PDF with a title band, measurement and analysis
/// details, sample statistics, the size (and, for exosomes, charge)
/// histograms, the recording/filter tables, warnings and a footer carrying the
/// version number and generation date.
/// </summary>
public sealed class CalibratedMeasurementReportWriter : ICalibratedMeasurementReportWriter
{
    /// <summary>
    /// Set only on the Normal style, so headings and table cells inherit this family and change
    /// only size or weight. On Linux the resolver below maps it to DejaVu Sans faces.
    /// </summary>
    private const string FontFamily = "Segoe UI";
    /// <summary>
    /// Body text size in points; tables override it with 8 pt and headings use HeadingFontSize.
    /// </summary>
    private const double BodyFontSize = 9.5;
    private const double HeadingFontSize = 12.0;
    private const double TitleFontSize = 20.0;

    // Set once the global resolver is in place; guarded because WriteAsync
    // may run on concurrent background renders (e.g. a batch of recordings).
    private static readonly object _fontInitLock = new();
    /// <summary>
    /// Read without the lock as a fast path; the lock only matters for the first callers that race
    /// to initialise.
    /// </summary>
    private static bool _fontResolverInitialised;

    /// <summary>
    /// Runs the font and image setup synchronously on the caller's thread, then builds, renders and
    /// saves on a thread-pool task. If any of those steps throws, the returned task faults, but
    /// only after the temp files have been removed.
    /// </summary>
    public Task WriteAsync(
        CalibratedMeasurementReport report,
        byte[] sizeHistogramPng,
        byte[] chargeHistogramPng,
        string targetPath)
    {
        EnsureFontResolverInitialised();
        // The histogram images are written to temp .png files; the files only
        // need to outlive the PdfDocumentRenderer.RenderDocument call, so the
        // finally always cleans up — even when the render throws.
        return Task.Run(() =>
        {
            // Filled by BuildDocument as each image is written, so the finally block sees every
            // temp file created before a failure.
            var tempImageFiles = new List<string>();
            try
            {
                var doc = BuildDocument(report, sizeHistogramPng, chargeHistogramPng, tempImageFiles);
                // unicode: true has the renderer encode text as Unicode, so characters outside the
                // ANSI set in report strings still render.
                var renderer = new PdfDocumentRenderer(unicode: true) { Document = doc };
                // Lays out the pages and resolves the footer's page-number fields before Save
                // writes the file.
                renderer.RenderDocument();
                renderer.PdfDocument.Save(targetPath);
            }
            finally
            {
                foreach (var file in tempImageFiles)
                {
                    try
                    {
                        if (File.Exists(file))
                            File.Delete(file);
                    }
                    catch (Exception)
                    {
                        // Best-effort cleanup — never fail the report over a stray temp file.
                    }
                }
            }
        });
    }

    /// <summary>
    /// Double-checked initialisation: the unlocked check skips the lock after the first completed
    /// call, and the check inside the lock stops a racing thread from repeating the setup. The flag
    /// is set last, so a caller only skips the setup once the image source is in place and the font
    /// resolver step has run. The resolver is replaced only on Linux.
    /// </summary>
    private static void EnsureFontResolverInitialised()
    {
        if (_fontResolverInitialised)
            return;
        lock (_fontInitLock)
        {
            if (_fontResolverInitialised)
                return;
            // Only claim the slot if no resolver has been wired — never
            // displace an application-level choice (PdfSharpCore's getter
            // hands out its own default resolver when none was set).
            if (GlobalFontSettings.FontResolver is PdfSharpCore.Utils.FontResolver
                && RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                GlobalFontSettings.FontResolver = new FileFontResolver();
            // MigraDocCore loads image files through this implementation.
            ImageSource.ImageSourceImpl ??= new ImageSharpImageSource<Rgba32>();
            _fontResolverInitialised = true;
        }
    }

    /// <summary>
    /// Creates one A4 portrait section. The 21 cm page width minus 1.5 cm on each side leaves the
    /// 18 cm text width that every table's column widths add up to. Each Add* call appends to the
    /// same section in the order the blocks appear on the page, so reordering the calls reorders
    /// the report.
    /// </summary>
    private static Document BuildDocument(
        CalibratedMeasurementReport report,
        byte[] sizeHistogramPng,
        byte[] chargeHistogramPng,
        List<string> tempImageFiles)
    {
        var document = new Document();
        // Styling Normal before adding any content lets every paragraph and table inherit this
        // font unless it overrides it.
        var normal = document.Styles["Normal"];
        normal.Font.Name = FontFamily;
        normal.Font.Size = BodyFontSize;

        var section = document.AddSection();
        section.PageSetup.PageFormat = PageFormat.A4;
        section.PageSetup.Orientation = Orientation.Portrait;
        section.PageSetup.TopMargin = Unit.FromCentimeter(1.2);
        section.PageSetup.BottomMargin = Unit.FromCentimeter(2.0); // room for the footer
        // Places the footer 1.0 cm above the page edge, inside the 2.0 cm bottom margin.
        section.PageSetup.FooterDistance = Unit.FromCentimeter(1.0);
        section.PageSetup.LeftMargin = Unit.FromCentimeter(1.5);
        section.PageSetup.RightMargin = Unit.FromCentimeter(1.5);

        AddTitleBand(section, report, tempImageFiles);
        AddMeasurementAndAnalysisDetails(section, report);
        AddSampleStatistics(section, report);
        AddPlotsRow(section, report, sizeHistogramPng, chargeHistogramPng, tempImageFiles);
        AddQualityControl(section, report);
        AddBlockadeStatistics(section, report);
        AddFilters(section, report);
        AddWarnings(section, report);
        AddFooter(section, report);

        return document;
    }

    /// <summary>
    /// Borderless columns of 13 cm and 5 cm (18 cm in total): the title and report-type line sit on
    /// the left and the logo on the right, both bottom-aligned. A full-width rule follows the band.
    /// </summary>
    private static void AddTitleBand(Section section, CalibratedMeasurementReport report, List<string> tempImageFiles)
    {
        var titleTable = section.AddTable();
        titleTable.Borders.Width = 0;
        titleTable.AddColumn(Unit.FromCentimeter(13.0));
        titleTable.AddColumn(Unit.FromCentimeter(5.0));

        var row = titleTable.AddRow();
        row.VerticalAlignment = VerticalAlignment.Bottom;
        var titleParagraph = row.Cells[0].AddParagraph(report.HeaderTitle);
        titleParagraph.Format.Font.Size = TitleFontSize;
        titleParagraph.Format.Font.Bold = true;
        titleParagraph.Format.SpaceAfter = Unit.FromPoint(2);
        // Stops a page break between the title and the report-type line below it.
        titleParagraph.Format.KeepWithNext = true;
        // The subtitle comes from SampleStatistics.CalibrationType, while report.CalibrationType
        // drives which lines the other blocks show.
        row.Cells[0].AddParagraph($"{report.SampleStatistics.CalibrationType} Report")
            .Format.Font.Size = HeadingFontSize;

        var logoBytes = TryLoadEmbeddedLogo();
        if (logoBytes is not null)
        {
            // The GUID in the name keeps concurrent renders from sharing one temp file. The path
            // is registered for deletion right after the write.
            var logoFile = Path.Combine(Path.GetTempPath(), $"ids-report-logo-{Guid.NewGuid():N}.png");
            File.WriteAllBytes(logoFile, logoBytes);
            tempImageFiles.Add(logoFile);

            row.Cells[1].Format.Alignment = ParagraphAlignment.Right;
            var logoImage = row.Cells[1].AddImage(ImageSource.FromFile(logoFile));
            logoImage.LockAspectRatio = true;
            logoImage.Height = Unit.FromCentimeter(1.1);
        }
        else
        {
            // Without the embedded resource, a bold text placeholder at title size takes the
            // logo's place.
            var placeholder = row.Cells[1].AddParagraph("BELVONIA");
            placeholder.Format.Alignment = ParagraphAlignment.Right;
            placeholder.Format.Font.Size = TitleFontSize;
            placeholder.Format.Font.Bold = true;
        }

        // Empty paragraph whose bottom border, together with its spacing, draws the horizontal
        // line under the title band.
        var rule = section.AddParagraph();
        rule.Format.SpaceBefore = Unit.FromPoint(2);
        rule.Format.SpaceAfter = Unit.FromPoint(6);
        rule.Format.Borders.Bottom.Width = 1;
        rule.Format.Borders.Bottom.Color = Colors.Black;
    }

    /// <summary>
    /// Two 9 cm columns of labelled lines whose content depends on report.CalibrationType.
    /// SizeAndZeta adds the zeta statistics and polydispersity on the right and the IQR at the end
    /// of the left column. SizeAndConcentration adds raw concentration and polydispersity. Any
    /// other type gets only the common lines. Span is appended last to the right column in every
    /// case.
    /// </summary>
    private static void AddSampleStatistics(Section section, CalibratedMeasurementReport report)
    {
        AddSectionHeading(section, "Sample Statistics");

        var stats = report.SampleStatistics;

        var statsTable = section.AddTable();
        statsTable.Borders.Width = 0;
        statsTable.AddColumn(Unit.FromCentimeter(9.0));
        statsTable.AddColumn(Unit.FromCentimeter(9.0));

        var row = statsTable.AddRow();
        var leftCell = row.Cells[0];
        // For example, MeanParticleDiameter "120" with SD "15" gives "Mean Particle Diameter: 120
        // nm (SD = 15)". A value of "N/A" is printed without the unit.
        AddLabeledLine(leftCell, "Mean Particle Diameter", $"{WithUnit("nm", stats.MeanParticleDiameter)} (SD = {stats.MeanParticleDiameterSd})");
        AddLabeledLine(leftCell, "d10, d50 (median), d90", $"{stats.D10}, {stats.D50}, {stats.D90}");
        AddLabeledLine(leftCell, "d90/d10", stats.D90OverD10);

        var rightCell = row.Cells[1];
        if (report.CalibrationType == CalibrationType.SizeAndZeta)
        {
            AddLabeledLine(rightCell, "Mean Particle Zeta", $"{WithUnit("mV", stats.MeanParticleZeta ?? "")} (SD = {stats.MeanParticleZetaSd})");
            AddLabeledLine(rightCell, "z10, z50 (median), z90", $"{stats.Z10}, {stats.Z50}, {stats.Z90}");
            // The empty separator joins the percent sign to the number, so "18.2" becomes "18.2%".
            AddLabeledLine(rightCell, "Polydispersity (%Pd)", WithUnit("%", stats.PolydispersityPercent, ""));
            AddLabeledLine(leftCell, "Interquartile Range (IQR)", stats.Iqr ?? "");
        }
        else if (report.CalibrationType == CalibrationType.SizeAndConcentration)
        {
            AddLabeledLine(rightCell, "Raw Concentration", WithUnit("particles/mL", stats.RawConcentration ?? ""));
            AddLabeledLine(rightCell, "Polydispersity (%Pd)", WithUnit("%", stats.PolydispersityPercent, ""));
        }
        AddLabeledLine(rightCell, "Span", stats.Span);
    }

    /// <summary>
    /// The left cell always gets the size histogram. The right cell stays empty unless the report
    /// is SizeAndZeta and a charge image was supplied.
    /// </summary>
    private static void AddPlotsRow(
        Section section,
        CalibratedMeasurementReport report,
        byte[] sizeHistogramPng,
        byte[] chargeHistogramPng,
        List<string> tempImageFiles)
    {
        // Exosomes get the size + charge histograms side by side; the cells are
        // 9cm wide each, filling the 18cm text width.
        var plotsTable = section.AddTable();
        plotsTable.Borders.Width = 0;
        plotsTable.AddColumn(Unit.FromCentimeter(9.0));
        plotsTable.AddColumn(Unit.FromCentimeter(9.0));

        var row = plotsTable.AddRow();
        AddImageToCell(row.Cells[0], sizeHistogramPng, tempImageFiles);
        if (report.CalibrationType == CalibrationType.SizeAndZeta && chargeHistogramPng is not null)
            AddImageToCell(row.Cells[1], chargeHistogramPng, tempImageFiles);
    }

    /// <summary>
    /// The column count follows the header list but is at least 2, so the name and type columns
    /// always exist. Each QualityControl entry becomes one row.
    /// </summary>
    private static void AddQualityControl(Section section, CalibratedMeasurementReport report)
    {
        AddSectionHeading(section, "Recording Overview");

        var headers = report.QualityControlColumnHeaders;

        var table = section.AddTable();
        table.Borders.Width = 0.5;
        table.Format.Font.Size = 8;

        // Column 0 (Recording Name) is the widest, column 1 (Recording Type) is
        // a fixed width, and the remaining value columns share whatever is
        // left of the 18cm text width.
        var columnCount = Math.Max(headers.Count, 2);
        var recordingNameWidth = Unit.FromCentimeter(3.6);
        var recordingTypeWidth = Unit.FromCentimeter(3.0);
        var remainingColumnCount = columnCount - 2;
        // For example, 5 headers leave 3 value columns that share 11.4 cm at 3.8 cm each, and 3.6
        // + 3.0 + 11.4 gives the 18 cm width. With 2 or fewer headers no value columns are added.
        var valueColumnWidth = remainingColumnCount > 0
            ? Unit.FromCentimeter(11.4 / remainingColumnCount)
            : Unit.FromCentimeter(0.0);

        table.AddColumn(recordingNameWidth);
        table.AddColumn(recordingTypeWidth);
        for (int i = 0; i < remainingColumnCount; i++)
            table.AddColumn(valueColumnWidth);

        var headerRow = table.AddRow();
        headerRow.Format.Font.Bold = true;
        headerRow.Shading.Color = Colors.LightGray;
        // When fewer than 2 headers are given, the missing header cells are left empty.
        for (int c = 0; c < columnCount; c++)
            headerRow.Cells[c].AddParagraph(c < headers.Count ? headers[c] : string.Empty);

        foreach (var qc in report.QualityControl)
        {
            var row = table.AddRow();
            row.Cells[0].AddParagraph(qc.RecordingName);
            var recordingType = qc.RecordingType;
            // A filtered recording is marked in the type column, so type X is shown as "X
            // (filtered)".
            if (qc.HasFilter)
                recordingType = $"{recordingType} (filtered)";
            row.Cells[1].AddParagraph(recordingType);

            // Fills exactly the value columns: extra entries in qc.Values are dropped and missing
            // ones become empty cells, so a short or long list never indexes past the table.
            for (int c = 0; c < remainingColumnCount; c++)
            {
                var value = c < qc.Values.Count ? qc.Values[c] : string.Empty;
                row.Cells[c + 2].AddParagraph(value);
            }
        }
    }

    /// <summary>
    /// Fixed seven-column table: a 3.6 cm name column plus six 2.4 cm columns (3.6 + 14.4 = 18 cm),
    /// with a mean column and a mode column for each of three metrics and one row per
    /// BlockadeStatistics entry.
    /// </summary>
    private static void AddBlockadeStatistics(Section section, CalibratedMeasurementReport report)
    {
        AddSectionHeading(section, "Blockade Event Statistics");

        var table = section.AddTable();
        table.Borders.Width = 0.5;
        table.Format.Font.Size = 8;

        table.AddColumn(Unit.FromCentimeter(3.6));
        for (int i = 0; i < 6; i++)
            table.AddColumn(Unit.FromCentimeter(2.4));

        var headerRow = table.AddRow();
        var unitRow = table.AddRow();
        foreach (var row in new[] { headerRow, unitRow })
        {
            // HeadingFormat repeats both header rows at the top of each page when the table breaks
            // across pages.
            row.HeadingFormat = true;
            row.Format.Font.Bold = true;
            row.Shading.Color = Colors.LightGray;
        }

        headerRow.Cells[0].AddParagraph("Recording");
        // MergeDown = 1 stretches the Recording cell over the unit row beneath it.
        headerRow.Cells[0].MergeDown = 1;

        string[] metricHeaders = { "Magnitude (nA)", "Duration (ms)", "FWHM (ms)" };
        for (int m = 0; m < metricHeaders.Length; m++)
        {
            // Metric m occupies columns 1+2m and 2+2m; Duration (m = 1), for example, spans
            // columns 3 and 4. MergeRight = 1 puts each pair under one centred heading.
            var cell = headerRow.Cells[1 + (m * 2)];
            cell.AddParagraph(metricHeaders[m]);
            cell.MergeRight = 1;
            cell.Format.Alignment = ParagraphAlignment.Center;

            unitRow.Cells[1 + (m * 2)].AddParagraph("Mean (SD)");
            unitRow.Cells[2 + (m * 2)].AddParagraph("Mode ± uncertainty");
        }

        foreach (var blocked in report.BlockadeStatistics)
        {
            var row = table.AddRow();
            row.Cells[0].AddParagraph(blocked.RecordingName);
            row.Cells[1].AddParagraph(blocked.MagnitudeMean);
            row.Cells[2].AddParagraph(blocked.MagnitudeMode);
            row.Cells[3].AddParagraph(blocked.DurationMean);
            row.Cells[4].AddParagraph(blocked.DurationMode);
            row.Cells[5].AddParagraph(blocked.FwhmMean);
            row.Cells[6].AddParagraph(blocked.FwhmMode);
        }
    }

    /// <summary>
    /// An empty filter list prints "None" instead of a table. Otherwise columns of 6, 9 and 3 cm
    /// fill the 18 cm width, with one row per filter entry.
    /// </summary>
    private static void AddFilters(Section section, CalibratedMeasurementReport report)
    {
        AddSectionHeading(section, "Filters Applied");

        if (report.Filters.Count == 0)
        {
            section.AddParagraph("None");
            return;
        }

        var table = section.AddTable();
        table.Borders.Width = 0.5;
        table.Format.Font.Size = 8;

        table.AddColumn(Unit.FromCentimeter(6.0));
        table.AddColumn(Unit.FromCentimeter(9.0));
        table.AddColumn(Unit.FromCentimeter(3.0));

        var header = table.AddRow();
        header.Format.Font.Bold = true;
        header.Shading.Color = Colors.LightGray;
        header.Cells[0].AddParagraph("Recording");
        header.Cells[1].AddParagraph("Filters");
        header.Cells[2].AddParagraph("Events Removed");

        foreach (var filter in report.Filters)
        {
            var row = table.AddRow();
            row.Cells[0].AddParagraph(filter.ProjectItemName);
            row.Cells[1].AddParagraph(filter.Filter);
            row.Cells[2].AddParagraph(filter.FailCount.ToString());
        }
    }

    /// <summary>
    /// Borderless 9 cm + 9 cm grid with setup details on the left and analysis details on the
    /// right. The calibration lines vary with report.CalibrationType in the same way as the
    /// statistics block. A null optional value prints as empty text with the unit still appended,
    /// because WithUnit leaves only "N/A" bare.
    /// </summary>
    private static void AddMeasurementAndAnalysisDetails(Section section, CalibratedMeasurementReport report)
    {
        var gridTable = section.AddTable();
        gridTable.Borders.Width = 0;
        gridTable.Format.SpaceBefore = Unit.FromPoint(6);
        gridTable.AddColumn(Unit.FromCentimeter(9.0));
        gridTable.AddColumn(Unit.FromCentimeter(9.0));

        var row = gridTable.AddRow();

        // Left: Setup Details
        var leftCell = row.Cells[0];
        AddCellHeading(leftCell, "Setup Details");
        var measurementDetails = report.MeasurementDetails;
        AddLabeledLine(leftCell, "Instrument", measurementDetails.Instrument);
        // The label for this line comes from the report data instead of a fixed string.
        AddLabeledLine(leftCell, measurementDetails.ChipIdLabel, measurementDetails.ChipId);
        AddLabeledLine(leftCell, "Electrolyte", measurementDetails.Electrolyte);
        AddLabeledLine(leftCell, "Instrument software", measurementDetails.InstrumentSoftware);
        AddLabeledLine(leftCell, "Recording date", measurementDetails.RecordingDate);

        // Right: Analysis Details
        var rightCell = row.Cells[1];
        AddCellHeading(rightCell, "Analysis Details");
        var analysisDetails = report.AnalysisDetails;
        AddLabeledLine(rightCell, "Calibration Particle Diameter",
            WithUnit("nm", analysisDetails.CalibrationParticleDiameter));
        if (report.CalibrationType == CalibrationType.SizeAndZeta)
        {
            AddLabeledLine(rightCell, "Calibration Particle Zeta",
                WithUnit("mV", analysisDetails.CalibrationParticleZeta ?? ""));
            AddLabeledLine(rightCell, "Nanopore Zeta",
                WithUnit("mV", analysisDetails.NanoporeZeta ?? ""));
        }
        else if (report.CalibrationType == CalibrationType.SizeAndConcentration)
        {
            AddLabeledLine(rightCell, "Calibration Particle Concentration",
                WithUnit("particles/mL", analysisDetails.CalibrationParticleConcentration ?? ""));
            AddLabeledLine(rightCell, "Calibration Particle Dilution",
                analysisDetails.CalibrationParticleDilution ?? "");
        }
        AddLabeledLine(rightCell, "Analysis software", analysisDetails.AnalysisSoftware);
    }

    /// <summary>
    /// Null, empty or whitespace-only warnings print "None.".
    /// </summary>
    private static void AddWarnings(Section section, CalibratedMeasurementReport report)
    {
        AddSectionHeading(section, "Warnings");
        section.AddParagraph(string.IsNullOrWhiteSpace(report.Warnings) ? "None." : report.Warnings);
    }

    private static void AddFooter(Section section, CalibratedMeasurementReport report)
    {
        // Added to the primary footer, so it repeats on each page of the section.
        var footer = section.Footers.Primary.AddParagraph();
        footer.Format.Font.Size = 8;

        // The page text area is A4 width minus the configured left and right
        // margins; the right tab sits at its far edge, so the date and version
        // number hug the left and the page number the right.
        PageSetup.GetPageSize(section.PageSetup.PageFormat, out Unit pageWidth, out _);
        var textAreaWidth = pageWidth - section.PageSetup.LeftMargin - section.PageSetup.RightMargin;
        footer.Format.AddTabStop(textAreaWidth, TabAlignment.Right);

        // The left side shows the generation date as yyyy-MM-dd and then the template version
        // prefixed with "v". The tab that follows pushes the page counter to the right edge.
        footer.AddText($"{report.GeneratedDate:yyyy-MM-dd}   v{report.TemplateVersion}");
        footer.AddTab();
        footer.AddText("Page ");
        // The page and total-page fields are filled in at render time.
        footer.AddPageField();
        footer.AddText(" of ");
        footer.AddNumPagesField();
    }

    /// <summary>
    /// KeepWithNext keeps a heading on the same page as the table or paragraph that follows it.
    /// </summary>
    private static void AddSectionHeading(Section section, string text)
    {
        var paragraph = section.AddParagraph(text);
        paragraph.Format.Font.Bold = true;
        paragraph.Format.Font.Size = HeadingFontSize;
        paragraph.Format.SpaceBefore = Unit.FromPoint(8);
        paragraph.Format.SpaceAfter = Unit.FromPoint(3);
        paragraph.Format.KeepWithNext = true;
    }

    /// <summary>
    /// Same weight and size as a section heading, but with no space before, since it starts inside
    /// a table cell.
    /// </summary>
    private static void AddCellHeading(Cell cell, string text)
    {
        var paragraph = cell.AddParagraph(text);
        paragraph.Format.Font.Bold = true;
        paragraph.Format.Font.Size = HeadingFontSize;
        paragraph.Format.SpaceAfter = Unit.FromPoint(3);
    }

    /// <summary>
    /// Writes the label and ": " in bold, then the value in regular text, as its own paragraph with
    /// 1 pt spacing after.
    /// </summary>
    private static void AddLabeledLine(Cell cell, string label, string value)
    {
        var paragraph = cell.AddParagraph();
        paragraph.Format.SpaceAfter = Unit.FromPoint(1);
        paragraph.AddFormattedText($"{label}: ", TextFormat.Bold);
        paragraph.AddText(value);
    }

    // "N/A" stays bare, without a unit appended.
    private static string WithUnit(string unit, string value, string separator = " ") =>
        value == "N/A" ? value : $"{value}{separator}{unit}";

    /// <summary>
    /// Loads the embedded logo (BelvoniaLogo.png). Returns null when the manifest
    /// resource is missing so headless tests don't blow up on cell.AddImage
    /// with a nonexistent file.
    /// </summary>
    private static byte[]? TryLoadEmbeddedLogo()
    {
        // Takes the first manifest resource whose name ends with the logo file name, ignoring
        // case, so the namespace prefix on the resource name does not matter.
        var assembly = typeof(CalibratedMeasurementReportWriter).Assembly;
        var resourceName = assembly.GetManifestResourceNames()
            .FirstOrDefault(n => n.EndsWith("BelvoniaLogo.png", StringComparison.OrdinalIgnoreCase));
        if (resourceName is null)
            return null;

        using var stream = assembly.GetManifestResourceStream(resourceName);
        if (stream is null)
            return null;

        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }

    /// <summary>
    /// Writes the PNG bytes to a new GUID-named temp file, records it for cleanup by WriteAsync,
    /// and adds the image from that file to the cell.
    /// </summary>
    private static void AddImageToCell(Cell cell, byte[] pngBytes, List<string> tempImageFiles)
    {
        var tempFile = Path.Combine(Path.GetTempPath(), $"ids-report-{Guid.NewGuid():N}.png");
        File.WriteAllBytes(tempFile, pngBytes);
        tempImageFiles.Add(tempFile);

        // Image is 8cm wide inside a 9cm cell, so two plots (exosome report)
        // sit side by side within the 18cm text area.
        const double cellWidthCm = 8.0;
        var image = cell.AddImage(ImageSource.FromFile(tempFile));
        // The locked aspect ratio makes the height follow the fixed width.
        image.LockAspectRatio = true;
        image.Width = Unit.FromCentimeter(cellWidthCm);
    }
}

/// <summary>
/// PdfSharp global font resolver for the report writer. Reads .ttf files from
/// the installed DejaVu font directory (Debian package fonts-dejavu-core),
/// keyed by the family names MigraDoc's styles request.
/// Only the four per-face .ttf files named below are read.
/// </summary>
internal sealed class FileFontResolver : IFontResolver
{
    /// <summary>
    /// Only this directory is searched; ResolveTypeface returns full paths inside it.
    /// </summary>
    private static readonly string _fontsDirectory = "/usr/share/fonts/truetype/dejavu";

    /// <summary>
    /// Maps through the family table to the same DejaVu Sans files as Segoe UI.
    /// </summary>
    public string DefaultFontName => "Arial";

    private static readonly Dictionary<string, (string Regular, string Bold, string Italic, string BoldItalic)>
        _families = new(StringComparer.OrdinalIgnoreCase)
        {
            // MigraDoc's body style is Segoe UI; Arial is the fallback for any
            // other requested family. Both are drawn with DejaVu Sans.
            ["Segoe UI"] = ("DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf"),
            ["Arial"] = ("DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf"),
        };

    /// <summary>
    /// An unknown family uses the Arial entry, and the bold and italic flags pick one of four
    /// files; bold non-italic Segoe UI, for example, gives DejaVuSans-Bold.ttf. The full path
    /// becomes the face name, which is what GetFont later receives.
    /// </summary>
    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        var family = _families.TryGetValue(familyName, out var candidates)
            ? candidates
            : _families["Arial"];

        var file = (isBold, isItalic) switch
        {
            (true, true) => family.BoldItalic,
            (true, false) => family.Bold,
            (false, true) => family.Italic,
            _ => family.Regular,
        };

        // Defensive: an OS image missing one face falls back to Arial regular.
        var fullPath = Path.Combine(_fontsDirectory, file);
        if (!File.Exists(fullPath))
            fullPath = Path.Combine(_fontsDirectory, _families["Arial"].Regular);

        return new FontResolverInfo(fullPath);
    }

    /// <summary>
    /// faceName is the full path produced by ResolveTypeface; when that file does not exist, null
    /// is returned.
    /// </summary>
    public byte[]? GetFont(string faceName) =>
        File.Exists(faceName) ? File.ReadAllBytes(faceName) : null;
}
