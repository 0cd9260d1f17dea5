/*
 * Wraps a MockPredicateClauseViewModel preset to ParticleDiameter_nM and lists three property
 * choices: diameter, volume and charge. Both are built in the constructor and exposed through
 * get-only properties.
 */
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
            // The object initializer runs the PredicateProperty setter before anyone can
            // subscribe, so its PropertyChanged reaches no handler.
            ViewModel = new MockPredicateClauseViewModel
            {
                PredicateProperty = PredicateProperty.ParticleDiameter_nM,
            };

            PredicateProperties = new List<PredicateProperty>()
            {
                PredicateProperty.ParticleDiameter_nM,
                PredicateProperty.ParticleVolume_nMCubed,
                PredicateProperty.ParticleCharge_mV,
            };
        }
        public event PropertyChangedEventHandler? PropertyChanged;
        public IUserDefinedPredicateClauseViewModel ViewModel { get; }
        public List<PredicateProperty> PredicateProperties { get; }
    }
}
