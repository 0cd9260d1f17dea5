/*
 * Builds a GraphWidgetViewModel with fixed plot title and axis label strings. It adds nothing else
 * of its own.
 */
using GUI.ViewModels.MainSection;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.Services.Widget;
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockGraphWidgetViewModel : GraphWidgetViewModel
{
    public MockGraphWidgetViewModel() : base(
        "Plot Title",
        "X Axis Label",
        "Y Axis Label")
    {
    }
}
