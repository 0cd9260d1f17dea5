/*
 * Button view model that reports a LegendPosition when pressed and tracks IsSelected; both events
 * are redeclared with new.
 */
using System;
using System.ComponentModel;
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.Graphing;

public interface ILegendLocationButtonViewModel : IButtonViewModel, INotifyPropertyChanged
{
    public new event EventHandler<LegendPosition> LegendLocationButtonPressed;
    public new event PropertyChangedEventHandler? PropertyChanged;
    public bool IsSelected { get; set; }
}
