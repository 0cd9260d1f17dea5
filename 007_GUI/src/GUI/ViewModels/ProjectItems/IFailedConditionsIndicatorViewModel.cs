/*
 * Indicator for failed conditions with a list of messages, an icon and a visibility flag; it must
 * be disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia.Media;

namespace GUI.ViewModels.ProjectItems
{
    public interface IFailedConditionsIndicatorViewModel : INotifyPropertyChanged, IDisposable
    {
        public List<string> FailedConditionMessages { get; }
        public bool IndicatorVisible { get; }
        public IImage Icon { get; }
    }
}
