/*
 * Decrypts the add-on licence answer and reports whether its trial or subscription is active. Each
 * accessor decrypts Body anew with the given key, so Log decrypts it twice. Without a body or a
 * key both parts come back null and IsActive is false.
 */
using System.Security.Cryptography;
using Gurock.SmartInspect;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The PokerMaster add-on licence: a trial and/or a subscription, each null when refused.
    /// </summary>
    [ProtoContract]
    public class PokerMasterLicenseAnswer : EncryptedAnswer
    {
        public TrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
        {
            return Open<PokerMasterLicenseInfo>(decryptor)?.Trial;
        }

        public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo(RSACryptoServiceProvider decryptor)
        {
            return Open<PokerMasterLicenseInfo>(decryptor)?.Subscription;
        }

        /// <summary>
        /// Whether a PokerMaster hand gets the HUD: the answer holds an active trial or subscription.
        /// </summary>
        public bool IsActive(RSACryptoServiceProvider decryptor)
        {
            // == true turns a missing part into false; an active trial alone is enough, and the
            // subscription is then not decrypted.
            return TrialInfo(decryptor)?.IsActive == true || PokerMasterSubscriptionInfo(decryptor)?.IsActive == true;
        }

        public void Log(Session session, RSACryptoServiceProvider decryptor)
        {
            var trial = TrialInfo(decryptor);
            var subscription = PokerMasterSubscriptionInfo(decryptor);
            // A missing part logs as "none" instead of failing on a null.
            session.LogMessage("PokerMaster trial: {0}", trial == null ? "none" : $"active {trial.IsActive}, ends {trial.DateEnds}");
            session.LogMessage("PokerMaster subscription: {0}", subscription == null ? "none" : $"active {subscription.IsActive}, hyper {subscription.IsHyper}, days left {subscription.DaysLeft}");
        }
    }

    /// <summary>
    /// Renumbering these protobuf members would stop existing encoded answers from reading into the
    /// same fields.
    /// </summary>
    [ProtoContract]
    public class PokerMasterLicenseInfo
    {
        [ProtoMember(1)]
        public TrialInfo Trial;

        [ProtoMember(2)]
        public PokerMasterSubscriptionInfo Subscription;
    }

    [ProtoContract]
    public class PokerMasterSubscriptionInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public bool IsHyper;

        [ProtoMember(3)]
        public int DaysLeft;
    }
}
