using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// The client's channel to the licence and version server; Decryptor opens the server's
    /// encrypted answers.
    /// </summary>
    public interface IEncryptedMessageSender
    {
        RSACryptoServiceProvider Decryptor { get; }
    }
}
