/*
 * Contract for one clause row: a property taken from ProjectItemProperties, an operation and a
 * numeric operand, with the resulting clause exposed as Clause. PropertyChanged is declared
 * directly because the interface does not extend INotifyPropertyChanged.
 */
using System.Collections.Generic;
using WellaRia.Entities.SelectionCriteria;
using System.ComponentModel;

namespace GUI.ViewModels.Filters
{
    public interface IUserDefinedPredicateClauseViewModel
    {
		public event PropertyChangedEventHandler? PropertyChanged;
        public PredicateProperty PredicateProperty { get; set; }
        public PredicateOperationType PredicateOperation { get; set; }
        public double NumericOperand { get; set; }

        public IUserDefinedClause Clause { get; }
        public List<PredicateProperty> ProjectItemProperties { get; }

    }
}
