using TELTATRO.AppKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Context-menu command of the remap grids; LiveHelpSyncDialog.OnCommand handles it.
    /// </summary>
    public class EditReassignLinkCommand : Command
    {
        public override string Text => S.Get(58, "Reassign Link...");
    }
}
