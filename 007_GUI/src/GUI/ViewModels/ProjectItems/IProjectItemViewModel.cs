using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Media;

namespace GUI.ViewModels.ProjectItems;

/// <summary>
/// A general interface to be used by all project item view-models to inherit from.
/// </summary>
public interface IProjectItemViewModel : INotifyPropertyChanged, IDisposable
{
    // This should be the general contract for what specific project item viewmodels like ProjectSectionItemViewModels need in terms of data access for the UI (xaml)                                                                     
    public bool IsEnabled { get; }
    /// <summary>
    /// Selection and filtering are independent flags.
    /// </summary>
    public bool ItemSelected { get; }
    public bool ItemFiltered { get; }
    public string ItemName { get; }
    public ICommand ItemSelectedCommand { get; }

    public IEnumerable<ProjectItemSummaryItem> ProjectItemSummaryItems { get; }

    /// <summary>
    /// Children and Subsets are separate sequences, so walking an item's tree needs both.
    /// </summary>
    public IEnumerable<IProjectItemViewModel> Children { get; }
    public IEnumerable<IProjectItemViewModel> Subsets { get; }
}
