/*
 * Contract for the project upgrade notice: the upgrade messages plus acknowledge and cancel
 * buttons.
 */
using System.Collections.Generic;

namespace GUI.ViewModels.DialogWindows;

public interface IAcknowledgeProjectUpgradeViewModel
{
    public IButtonViewModel AcknowledgeButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    public IEnumerable<string> SchemaUpdateInfoMessages { get; }
}
