/*
 * Groups dropdown items under one ribbon icon. The whole dropdown counts as visible while at least
 * one item can display. Single and multi-selection changes raise PropertyChanged for IsVisible, so
 * bindings recompute it from the current items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Media;
using WellaRia.Entities;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.ViewModels.ProjectItemActionButtons;

public class RibbonDropdownButtonViewModel : INotifyPropertyChanged
{
    public RibbonDropdownButtonViewModel(ISelectedProjectItemService selectedProjectItemService,
        ISelectedProjectItemsService selectedProjectItemsService,
        List<RibbonDropdownButtonItemViewModel> widgets, 
        IImage icon)
    {
        // The list is stored as passed, not copied, so items added to it later also count toward
        // IsVisible.
        Widgets = widgets;
        Icon = icon;
        
        // Both services are required here. A null service throws NullReferenceException at
        // subscription.
        selectedProjectItemService.SelectedProjectItemChanged += _selectedProjectItemChangedEventHandler;
        selectedProjectItemsService.ConfigurationChanged += _multiSelectionChangedEventHandler;
    }

    private void _selectedProjectItemChangedEventHandler(object? sender, IProjectItem projectItem)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
    }
    private void _multiSelectionChangedEventHandler(object? sender, EventArgs e)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
    }

    public List<RibbonDropdownButtonItemViewModel> Widgets { get; }
    public IImage Icon { get; }
    /// <summary>
    /// With items whose CanDisplay values are false, true and false, this gives true. An empty list
    /// gives false.
    /// </summary>
    public bool IsVisible => Widgets.Any(w => w.CanDisplay);
    public event PropertyChangedEventHandler? PropertyChanged;
}
