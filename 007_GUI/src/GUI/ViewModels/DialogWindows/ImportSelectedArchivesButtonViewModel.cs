/*
 * Backs an import button whose label shows how many archives are selected. It is enabled only
 * while that count is above zero.
 */
using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Media;
using GUI.ViewModels;

namespace GUI.ViewModels.DialogWindows;

public class ImportSelectedArchivesButtonViewModel : IButtonViewModel, INotifyPropertyChanged
{
    private int _selectedCount;

    public ImportSelectedArchivesButtonViewModel(ICommand command) => Command = command;

    public ICommand Command { get; }
    public IImage? Image => null;
    /// <summary>
    /// With 3 selected this reads "Import (3)" and IsEnabled is true. The count starts at 0, so the
    /// button starts disabled.
    /// </summary>
    public string Text => $"Import ({_selectedCount})";
    public string? ToolTip => null;
    public bool IsEnabled => _selectedCount > 0;
    public bool IsVisible => true;

    public event PropertyChangedEventHandler? PropertyChanged;

    public void SetSelectedCount(int selectedCount)
    {
        // Setting the same count raises no notifications. Text and IsEnabled are notified together
        // because both come from the count.
        if (_selectedCount == selectedCount) return;
        _selectedCount = selectedCount;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
    }
}
