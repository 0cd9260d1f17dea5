/*
 * Holds an observable collection of two Blockade entities, filled once in the constructor. Each
 * entity is built from constant numeric arguments and its own empty FullWidthNthMaximumItem list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WellaRia.Entities.Recordings;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockBlockades
{
    public ObservableCollection<Blockade> Blockades { get; }

    public MockBlockades()
    {
        Blockades =
        [
            new Blockade(1, 1, 123, 123, 123, 123, 321, new List<FullWidthNthMaximumItem>()), 
            new Blockade(2, 1, 321, 321, 321, 321, 3210, new List<FullWidthNthMaximumItem>()),
        ];
    }
}
