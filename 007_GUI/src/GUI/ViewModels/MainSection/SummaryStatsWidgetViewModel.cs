/*
 * Shows a widget context's summary statistics as a list of groups and can copy them to the
 * clipboard as tab-delimited text. The constructor snapshots the context's SummaryData and
 * subscribes to WidgetContextUpdated, and each update takes a fresh snapshot and raises
 * PropertyChanged for SummaryStatsGroups so bindings reload. Copying needs the view to pass in a
 * clipboard delegate through SetClipboardAction first; until then the copy command returns without
 * doing anything.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.MainSection;

    public class SummaryStatsWidgetViewModel : IWidgetViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private SummaryStatsWidgetContext _summaryStatsWidgetContext;
        /// <summary>
        /// Holds the same list instance as SummaryStatsGroups; the two are always replaced together
        /// and never changed in place.
        /// </summary>
        private List<SummaryStatsGroup> _summaryStatsItems;

        /// <summary>
        /// Action to perform clipboard copy (platform-specific)
        /// </summary>
        private System.Func<string, Task>? _clipboardAction;

    public SummaryStatsWidgetViewModel(SummaryStatsWidgetContext summaryStatsWidgetContext, string title)
    {
        Title = title;
        _summaryStatsWidgetContext = summaryStatsWidgetContext;
        // ToList takes a snapshot, so later changes to SummaryData reach the view only through the
        // update event.
        _summaryStatsItems = _summaryStatsWidgetContext.SummaryData.ToList();
        SummaryStatsGroups = _summaryStatsItems;

        // While this subscription stays in place, the context keeps a reference to this view
        // model.
        _summaryStatsWidgetContext.WidgetContextUpdated += _widgetContextUpdatedEventHandler;

            // Initialize copy command
            CopyAllCommand = ReactiveCommand.CreateFromTask(CopyAllToClipboardAsync);
    }

    private void _widgetContextUpdatedEventHandler(object sender, System.EventArgs e)
    {
        var items = _summaryStatsWidgetContext.SummaryData.ToList();
        _summaryStatsItems = items;
        SummaryStatsGroups = items;
        // Assigning a new list does not notify bindings by itself; this event is what makes them
        // read the property again.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummaryStatsGroups)));
    }

    public IReadOnlyList<SummaryStatsGroup> SummaryStatsGroups { get; private set; }
    public string Title { get; private set; }

        /// <summary>
        /// Exposes the underlying IWidgetContext for proper unsubscription
        /// </summary>
        public IdsInfrastructure.Services.Widget.IWidgetContext WidgetContext => _summaryStatsWidgetContext;

        /// <summary>
        /// Command to copy all summary statistics to clipboard as tab-delimited text
        /// </summary>
        public ICommand CopyAllCommand { get; }

        /// <summary>
        /// Sets the clipboard action for this view model (called from view)
        /// </summary>
        public void SetClipboardAction(System.Func<string, Task> clipboardAction)
        {
            _clipboardAction = clipboardAction;
        }

        /// <summary>
        /// Copies all summary statistics to clipboard as tab-delimited text
        /// </summary>
        private async Task CopyAllToClipboardAsync()
        {
            // Nothing is copied when there are no groups or no clipboard delegate has been set.
            if (SummaryStatsGroups == null || SummaryStatsGroups.Count == 0 || _clipboardAction == null)
                return;

            var sb = new StringBuilder();

            // Each item becomes one line: title, a tab, the primary entry, then a space and the
            // unit label and a space and the secondary entry when present. For example, title
            // Mean, primary 12.5, unit Time_ms and secondary (n=3) give "Mean", a tab, then "12.5
            // ms (n=3)". Every group, the last included, is followed by an empty line.
            foreach (var group in SummaryStatsGroups)
            {
                foreach (var item in group.Items)
                {
                    // Append title
                    sb.Append(item.Title);
                    // A unit of Particles_NA counts as no unit, so neither a space nor a label is
                    // added for it.
                    sb.Append('\t');

                    // Append primary entry
                    sb.Append(item.PrimaryEntry);

                    // Append unit if present
                    if (item.Unit.HasValue && item.Unit.Value != PhysicalUnits.Particles_NA)
                    {
                        sb.Append(' ');
                        // A unit not listed in GetUnitDescription maps to an empty string, which
                        // leaves only the space.
                        sb.Append(GetUnitDescription(item.Unit.Value));
                    }

                    // Append secondary entry if present
                    if (!string.IsNullOrEmpty(item.SecondaryEntry))
                    {
                        sb.Append(' ');
                        sb.Append(item.SecondaryEntry);
                    }

                    sb.AppendLine();
                }
                // Add blank line between groups
                sb.AppendLine();
            }

            // The delegate supplied by the view decides how the text reaches the clipboard, and
            // the command finishes when its task does.
            await _clipboardAction(sb.ToString());
        }

        /// <summary>
        /// Gets the unit description string
        /// </summary>
        private static string GetUnitDescription(PhysicalUnits unit)
        {
            // Maps each listed unit to its short label; any other value gives an empty string.
            return unit switch
            {
                PhysicalUnits.Electrical_nA => "nA",
                PhysicalUnits.Electrical_pA => "pA",
                PhysicalUnits.Time_ms => "ms",
                PhysicalUnits.Time_s => "s",
                PhysicalUnits.Electrical_mV => "mV",
                PhysicalUnits.Pressure_Pa => "Pa",
                PhysicalUnits.Particles_P_Min => "Particles/Min",
                PhysicalUnits.Particles_P_mL => "Particles/mL",
                PhysicalUnits.Distance_NanoMeters => "nm",
                _ => string.Empty
            };
        }
    }
