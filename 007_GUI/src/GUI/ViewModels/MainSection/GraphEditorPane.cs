/*
 * Tracks whether a graph editor pane is shown and hides the pane when a different widget becomes
 * visible. PropertyChanged is raised only when the visibility value actually changes.
 */
using System.ComponentModel;
using IdsInfrastructure.Services.Widget;

namespace GUI.ViewModels.MainSection;

public sealed class GraphEditorPane : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public GraphEditorPane(IWidgetContext ownWidgetContext)
    {
        _ownWidgetContext = ownWidgetContext;
    }

    private IWidgetContext _ownWidgetContext;

    private bool _isVisible;

    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            if (_isVisible == value)
            {
                return;
            }

            _isVisible = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
        }
    }

    public void Toggle()
    {
        IsVisible = !IsVisible;
    }
    
    public void OnWidgetShown(IWidgetContext shownWidgetContext)
    {
        // Matches by reference, so a pane built with a null context hides whenever any non-null
        // context is shown.
        if (ReferenceEquals(shownWidgetContext, _ownWidgetContext))
        {
            return;
        }

        IsVisible = false;
    }
}
