using System.ComponentModel;
using System.Collections.Generic;
using GUI.ViewModels.Filters;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.ViewModels.MockPreviewerViewModels
{
    public class MockPredicateExpression : INotifyPropertyChanged
    {
        public MockPredicateExpression()
        {
            ViewModel = new MockPredicateClauseViewModel
            {
                PredicateProperty = PredicateProperty.Diameter,
            };

            PredicateProperties = new List<PredicateProperty>()
            {
                PredicateProperty.Diameter,
                PredicateProperty.ID,
                PredicateProperty.Name,
            };
        }
        public event PropertyChangedEventHandler? PropertyChanged;
        public IUserDefinedPredicateClauseViewModel ViewModel { get; }
        public List<PredicateProperty> PredicateProperties { get; }
    }
}
