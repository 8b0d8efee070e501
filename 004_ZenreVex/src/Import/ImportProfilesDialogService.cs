using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
    public static class ImportProfilesDialogService
    {
        /// <summary>
        /// Once a HUD profile was switched, asks whether to import with the current profiles;
        /// false when the user declines. Asked again only after the next switch.
        /// </summary>
        public static bool ShowDialogIfRequired()
        {
            if (!ConfigGameTypes.I.RequiresProfilesDialog)
                return true;

            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.ImportWithCurrentProfiles, false) != MessageBoxResult.Yes)
                return false;

            ConfigGameTypes.I.RequiresProfilesDialog = false;
            ConfigGameTypes.I.Save();
            return true;
        }
    }
}
