/*
 * Shows the summary groups of a summary widget context as an observable collection and can copy
 * them to the clipboard as tab-separated text. When the context reports an update, the collection
 * is refilled inside a callback posted to the supplied UI synchronization context. The
 * OnSummaryGroupsReplaced hook then runs for subclasses. Dispose removes the context subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GUI.Services;
using WellaRia.Helpers;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.MainSection;

public class SummaryWidgetViewModel : IWidgetViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly ISummaryWidgetContext _widgetContext;
    private readonly SynchronizationContext _uiSynchronizationContext;
    private readonly IClipboardService _clipboardService;

    public ObservableCollection<SummaryGroup> SummaryGroups { get; }
    public string Title { get; }
    public ISummaryWidgetContext WidgetContext => _widgetContext;
    IWidgetContext IWidgetViewModel.WidgetContext => _widgetContext;
    public ICommand CopyAllCommand { get; }

    public SummaryWidgetViewModel(
        ISummaryWidgetContext widgetContext,
        string title,
        SynchronizationContext uiSynchronizationContext,
        IClipboardService clipboardService)
    {
        _widgetContext = widgetContext;
        _uiSynchronizationContext = uiSynchronizationContext;
        _clipboardService = clipboardService;
        Title = title;
        // Starts as a copy of the context's groups; after that it changes only through
        // _replaceSummaryGroups.
        SummaryGroups = new ObservableCollection<SummaryGroup>(widgetContext.SummaryGroups);
        CopyAllCommand = ReactiveCommand.CreateFromTask(_copyAllToClipboardAsync);
        widgetContext.WidgetContextUpdated += _onWidgetContextUpdated;
    }

    private void _onWidgetContextUpdated(object? sender, EventArgs e)
    {
        _uiSynchronizationContext.Post(_ =>
        {
            // The groups are read inside the posted callback, so they reflect the context when the
            // UI thread runs it, not when the event fired.
            _replaceSummaryGroups(_widgetContext.SummaryGroups.ToList());
        }, null);
    }

    private void _replaceSummaryGroups(IReadOnlyList<SummaryGroup> summaryGroups)
    {
        // Clearing and re-adding gives observers a reset notification and then one add
        // notification per group, not a single change.
        SummaryGroups.Clear();
        foreach (var summaryGroup in summaryGroups)
        {
            SummaryGroups.Add(summaryGroup);
        }

        OnSummaryGroupsReplaced();
    }

    /// <summary>
    /// Empty hook for derived classes. It runs on the UI synchronization context after the
    /// collection has been refilled.
    /// </summary>
    protected virtual void OnSummaryGroupsReplaced()
    {
    }
    
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    
    private async Task _copyAllToClipboardAsync()
    {
        // With no groups the clipboard is not touched, so its existing content stays.
        if (SummaryGroups.Count == 0)
        {
            return;
        }

        // Each item becomes one line: title, a tab, the primary entry, then an optional unit and
        // secondary entry, each preceded by a space. A blank line follows each group. For example,
        // title "Count" and primary "42", with no unit and no secondary entry, give "Count\t42".
        var sb = new StringBuilder();
        foreach (var group in SummaryGroups)
        {
            foreach (var item in group.Items)
            {
                sb.Append(item.Title);
                sb.Append('\t');
                sb.Append(item.PrimaryEntry);
                // A missing unit and the Unitless unit are both left out.
                if (item.Unit.HasValue && item.Unit.Value != WellaRia.ValueObjects.PhysicalUnits.Unitless)
                {
                    sb.Append(' ');
                    sb.Append(item.Unit.Value.GetDescription());
                }
                if (!string.IsNullOrEmpty(item.SecondaryEntry))
                {
                    sb.Append(' ');
                    sb.Append(item.SecondaryEntry);
                }
                sb.AppendLine();
            }
            sb.AppendLine();
        }
        
        await _clipboardService.SetTextAsync(sb.ToString());
    }
    
    public void Dispose()
    {
        _widgetContext.WidgetContextUpdated -= _onWidgetContextUpdated;
    }
}
