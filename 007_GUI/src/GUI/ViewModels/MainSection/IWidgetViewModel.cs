/*
 * Wraps a widget context for display; it raises change notifications and must be disposed.
 */
using GUI.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using System;
using System.ComponentModel;

namespace GUI.ViewModels.MainSection;

public interface IWidgetViewModel : INotifyPropertyChanged, IDisposable
{
    public IWidgetContext WidgetContext { get; }
}
