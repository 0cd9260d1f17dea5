/*
 * Holds what an upgrade-acknowledgement dialog needs: the schema update messages to show and the
 * view models for its acknowledge and cancel buttons, stored once by the constructor and exposed
 * read-only.
 */
using System.Collections.Generic;

namespace GUI.ViewModels.DialogWindows
{
    public class AcknowledgeProjectUpgradeViewModel : IAcknowledgeProjectUpgradeViewModel
    {
        public AcknowledgeProjectUpgradeViewModel(
            IEnumerable<string> schemaUpdateInfoMessages,
            IButtonViewModel acknowledgeButtonViewModel,
            IButtonViewModel cancelButtonViewModel)
        {
            SchemaUpdateInfoMessages = schemaUpdateInfoMessages;
            AcknowledgeButtonViewModel = acknowledgeButtonViewModel;
            CancelButtonViewModel = cancelButtonViewModel;
        }

        public IEnumerable<string> SchemaUpdateInfoMessages { get; }
        public IButtonViewModel AcknowledgeButtonViewModel { get; }
        public IButtonViewModel CancelButtonViewModel { get; }
    }
}
