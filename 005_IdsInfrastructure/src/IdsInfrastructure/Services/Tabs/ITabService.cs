/*
 * Holds the current tab and raises an event when it changes. Also creates tab handles and returns
 * a context for each handle that is marked never null.
 */
using System.Diagnostics.CodeAnalysis;

namespace IdsInfrastructure.Services.Tabs;

public interface ITabService
{
	TabHandle? CurrentTab { get; set; }

	event EventHandler<TabHandle?>? CurrentTabChanged;
	
	TabHandle GenerateHandle();

	[return: NotNull]
	ITabContext GetTabContext(TabHandle tabHandle);

	void RemoveTab(TabHandle tabHandle);

	void RemoveAllTabs();
}
