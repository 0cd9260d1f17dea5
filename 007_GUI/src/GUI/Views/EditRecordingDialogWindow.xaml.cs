using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Primitives;
using GUI.Services;
using GUI.Services.WindowManipulation;

namespace GUI.Views;

public class EditRecordingDialogWindow : Window
{
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal ScrollViewer PART_ScrollViewer;
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal TextBox PART_DilutionBox;
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal ComboBox PART_ElectrolyteTypeComboBox;
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal StackPanel PART_CalibrationFieldsPanel;
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal TextBox PART_ParticleSizeBox;
    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    internal TextBox PART_ConcentrationBox;

    public EditRecordingDialogWindow()
    {
        this.InitializeComponent();

        // Apply the default size of 650x650, scaled for the display
        var size = WindowDefaultSizingService.GetScaledWindowDimensions(650, 650);
        this.Width = size.Width;
        this.Height = size.Height;
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        ResizingManager.AttachResizeToWindow(this, e);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.2.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
        var nameScope = this.FindNameScope();
        
        PART_ScrollViewer = nameScope?.Find<ScrollViewer>("PART_ScrollViewer");
        PART_DilutionBox = nameScope?.Find<TextBox>("PART_DilutionBox");
        PART_ElectrolyteTypeComboBox = nameScope?.Find<ComboBox>("PART_ElectrolyteTypeComboBox");
        PART_CalibrationFieldsPanel = nameScope?.Find<StackPanel>("PART_CalibrationFieldsPanel");
        PART_ParticleSizeBox = nameScope?.Find<TextBox>("PART_ParticleSizeBox");
        PART_ConcentrationBox = nameScope?.Find<TextBox>("PART_ConcentrationBox");
    }
}
