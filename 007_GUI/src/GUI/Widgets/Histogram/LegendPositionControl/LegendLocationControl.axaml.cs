/*
 * Templated control with no members of its own, defined entirely by its template.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using GUI.ViewModels.Graphing;
using WellaRia.Other.Widgets;

namespace GUI;

public class LegendLocationControl : TemplatedControl
{
}
