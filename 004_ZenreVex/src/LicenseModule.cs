using ClientServerCommon;
using Common;

namespace ZenreVex
{
    /// <summary>
    /// Registers the client of the licence and version server, under its type (the loader's)
    /// and its interface (the licence checks').
    /// </summary>
    public class LicenseModule
    {
        public void Initialize()
        {
            var encryptedMessageSender = new EncryptedMessageSender();
            Workflow.RegisterInstance(encryptedMessageSender);
            Workflow.RegisterInstance<IEncryptedMessageSender>(encryptedMessageSender);
        }
    }
}
