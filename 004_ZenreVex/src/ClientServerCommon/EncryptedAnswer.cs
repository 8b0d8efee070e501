using System.IO;
using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// An answer whose content the server encrypted for this client: a protobuf message in Body,
    /// RSA-encrypted (OAEP) with the client's key. A refusal carries no body.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(TrialInfoAnswer))]
    [ProtoInclude(11, typeof(LicenseInfoAnswer))]
    [ProtoInclude(12, typeof(PokerMasterLicenseAnswer))]
    public abstract class EncryptedAnswer
    {
        [ProtoMember(1)]
        public byte[] Body;

        protected T Open<T>(RSACryptoServiceProvider decryptor) where T : class
        {
            if (Body == null || decryptor == null)
                return null;

            using (var stream = new MemoryStream(decryptor.Decrypt(Body, true)))
                return Serializer.Deserialize<T>(stream);
        }
    }

    [ProtoContract]
    public class TrialInfoAnswer : EncryptedAnswer
    {
        /// <summary>
        /// The trial granted; an inactive one when the server refused it.
        /// </summary>
        public TrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
        {
            return Open<TrialInfo>(decryptor) ?? new TrialInfo();
        }
    }

    [ProtoContract]
    public class LicenseInfoAnswer : EncryptedAnswer
    {
        /// <summary>
        /// The subscription, or null when the server refused the licence.
        /// </summary>
        public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider decryptor)
        {
            return Open<LicenseInfo>(decryptor)?.Subscription;
        }

        public PurchasedPacksInfo PurchasedPacksInfo(RSACryptoServiceProvider decryptor)
        {
            return Open<LicenseInfo>(decryptor)?.PurchasedPacks;
        }
    }

    /// <summary>
    /// The content of a licence answer.
    /// </summary>
    [ProtoContract]
    public class LicenseInfo
    {
        [ProtoMember(1)]
        public SubscriptionInfo Subscription;

        [ProtoMember(2)]
        public PurchasedPacksInfo PurchasedPacks;
    }
}
