/*
 * Wraps one user-defined filter clause so a view can bind to it. Each of the three editable
 * properties reads and writes straight through to the wrapped clause and then raises
 * PropertyChanged, so the clause object always holds the current edit and nothing has to be copied
 * back. The list of properties a clause may test is passed in and kept for the view to offer as
 * choices.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.ViewModels.Filters
{
    public class UserDefinedPredicateClauseViewModel : INotifyPropertyChanged, IUserDefinedPredicateClauseViewModel
    {
        public UserDefinedPredicateClauseViewModel(IUserDefinedClause clause, List<PredicateProperty> projectItemProperties)
        {
            Clause = clause;
            // The list is stored as given and exposed unchanged through ProjectItemProperties;
            // this class never filters or reorders it.
            ProjectItemProperties = projectItemProperties;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public PredicateProperty PredicateProperty
        {
            get => Clause.PredicateProperty;
            set
            {
                Clause.PredicateProperty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PredicateProperty)));
            }
        }

        public PredicateOperationType PredicateOperation
        {
            get => Clause.PredicateOperation;
            set
            {
                Clause.PredicateOperation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PredicateOperation)));
            }
        }

        public double NumericOperand
        {
            get => Clause.NumericOperand;
            set
            {
                Clause.NumericOperand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NumericOperand)));
            }
        }

        /// <summary>
        /// The private setter is never called after the constructor, so the wrapped clause stays
        /// the same for the view model's lifetime.
        /// </summary>
        public IUserDefinedClause Clause { get; private set;  }
        public List<PredicateProperty> ProjectItemProperties { get; }
    }
}
