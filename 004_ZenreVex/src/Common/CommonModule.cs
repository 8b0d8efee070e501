using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Registers the program's dialogs, which its view models get from Workflow.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogs());
        }
    }
}
