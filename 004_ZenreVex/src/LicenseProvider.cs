/*
 * Decides whether a poker hand is covered by the user's trial or subscription and which content
 * packs the user owns, using license answers held in static fields. The Hits overloads check an
 * unexpired active trial first, which admits any hand, then an active subscription whose caps
 * limit tournament buy-in or big blind by game type. Pack checks decrypt the license answer with
 * Decryptor and cache the active pack ids. Pack listings look up display names in the filter
 * repository and fall back to the raw pack id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using NickanmesRoom = ZenreVex.Poker.NicknameRoom;
using PurchasedPackageInfo = ZenreVex.License.PurchasedPackageInfo;

namespace ZenreVex
{
	public partial class LicenseProvider
	{
        /// <summary>
        /// Null means no license answer is held, and the checks that read it skip the subscription
        /// or pack step.
        /// </summary>
        public static LicenseInfoAnswer LicenseInfoAnswer;
        public static TrialInfoAnswer TrialInfoAnswer;
        /// <summary>
        /// Built on first successful lookup and reused after that, so later changes to
        /// LicenseInfoAnswer are not reflected once it is set.
        /// </summary>
        private static HashSet<string> _usedPacksIds;

        public static RSACryptoServiceProvider Decryptor;

        public static List<NicknameRoom> AllowedNicknames = new List<NicknameRoom>();

        public static List<NicknameRoom> ProhibitedNickanmes = new List<NicknameRoom>();
        private static readonly object _listLocker = new object();

        #region Hits

        /// <summary>
        /// Decrypts trial and subscription info from the stored answers on every call, using the
        /// sender's decryptor rather than the static Decryptor field.
        /// </summary>
        public static bool Hits(Hand hand)
        {
            RSACryptoServiceProvider decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;

            TrialInfo trialInfo;
            if (TrialInfoAnswer != null)
            {
                trialInfo = TrialInfoAnswer.TrialInfo(decryptor);

                // The trial must be flagged active and end strictly after the local current time.
                if (trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
                {
                    return true;
                }
            }

            SubscriptionInfo subscriptionInfo;

            if (LicenseInfoAnswer != null)
            {
                subscriptionInfo = LicenseInfoAnswer.SubscriptionInfo(decryptor);
                if (subscriptionInfo != null)
                {
                    if (subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now)
                    {
                        // Amounts are scaled by 100 to compare in cents; for example a 5.50 buy-in
                        // becomes 550 and passes when MaxBuyinInCents is 550 or more. Limit and
                        // no-limit cash games use separate big blind caps.
                        return hand.IsTourney
                            ? hand.TournamentInfo.BuyInRelevantCurrency * 100 <= subscriptionInfo.MaxBuyinInCents
                            : hand.IsLimit
                                ? hand.BBAmountInRelevantCurrency * 100 <= subscriptionInfo.LimCashMaxBb
                                : hand.BBAmountInRelevantCurrency * 100 <= subscriptionInfo.NlCashMaxBb;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes already decrypted info from the caller, and unlike the other overload it still
        /// admits low-stakes hands when neither license qualifies.
        /// </summary>
        public static bool Hits(Hand hand, TrialInfo trialInfo, SubscriptionInfo subscriptionInfo)
        {
            if (trialInfo != null)
            {
                if (trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
                {
                    return true;
                }
            }

            if (subscriptionInfo != null)
            {
                if (subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now)
                {
                    // An active subscription decides outright, so a hand above its cap returns
                    // false even if the low-stakes rules below would admit it.
                    return hand.IsTourney
                        ? hand.TournamentInfo.BuyInRelevantCurrency * 100 <= subscriptionInfo.MaxBuyinInCents
                        : hand.IsLimit
                            ? hand.BBAmountInRelevantCurrency * 100 <= subscriptionInfo.LimCashMaxBb
                            : hand.BBAmountInRelevantCurrency * 100 <= subscriptionInfo.NlCashMaxBb;
                }
            }

            // The small margin above each bound absorbs floating-point rounding, so a buy-in
            // computed as 9.0000001 still counts as 9.
            if (hand.IsTourney && hand.TournamentInfo.BuyInRelevantCurrency <= 9.001)
            {
                return true;
            }

            if (!hand.IsTourney && hand.IsLimit && hand.BBAmountInRelevantCurrency <= 1.001)
            {
                return true;
            }

            if (!hand.IsTourney && !hand.IsLimit && hand.BBAmountInRelevantCurrency <= 0.25001)
            {
                return true;
            }

            return false;
        }

        #endregion Hits

        #region NicknamesProvider

        /// <summary>
        /// Only nickname-bound subscriptions need the IsAllowedFor check, which runs on a task-pool
        /// thread; subscriptionInfo must not be null.
        /// </summary>
        public static async Task<bool> IsAllowedForAsync(Rooms room, string nickname, SubscriptionInfo subscriptionInfo)
        {
            if (subscriptionInfo.IsBoundToNickname)
            {
                return await Task.Factory.StartNew(() => IsAllowedFor(room, nickname, subscriptionInfo));
            }

            return true;
        }

        #endregion NicknamesProvider

        #region PacksProvider

		public static bool IsPackPurchased(string packId)
        {
            // While the cache is null, every call retries the decrypt, so a license answer that
            // arrives later is still picked up.
            if (_usedPacksIds == null)
            {
                PurchasedPacksInfo purchasedPacksInfo = LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor);
                if (purchasedPacksInfo == null)
				{
                    // Left null rather than empty so that a later call builds the cache again.
                    _usedPacksIds = null;
				}
				else
				{
					_usedPacksIds = purchasedPacksInfo.GetActivePacksIds()
							.ToHashSet();
				}

                if (_usedPacksIds == null)
                {
                    return false;
                }
            }

            return _usedPacksIds.Contains(packId);
        }

        /// <summary>
        /// Runs lazily as an iterator, yielding lifetime packs first and then subscribed packs, and
        /// decrypts the license answer once for each group.
        /// </summary>
        public static IEnumerable<PurchasedPackageInfo> GetPurchasedPacksInfo()
        {
            List<string> lifetimePacks = LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor)?.PurchasedPacksIds;
            if (!(lifetimePacks is null))
            {
                foreach (string lifetimePack in lifetimePacks)
                {
                    yield return new PurchasedPackageInfo
                    {
                        IsLifetime = true,
                        Name = Workflow
                            .GetOrThrow<Repository<Filter>>()
                            .ListObjects
                            .FirstOrDefault(x => x.PackId == lifetimePack)?.PackName ?? lifetimePack
                    };
                }
            }

            // Subscribed packs carry a day count and are marked not lifetime; each name is taken
            // from the first filter with a matching PackId.
            List<SubscribedPackInfo> subscriptionsInfo =
                LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor)?.SubscribedPacks;
            if (!(subscriptionsInfo is null))
            {
                foreach (SubscribedPackInfo subscription in subscriptionsInfo)
                {
                    yield return new PurchasedPackageInfo
                    {
                        DaysLeft = subscription.DaysLeft,
                        Name = Workflow
                            .GetOrThrow<Repository<Filter>>()
                            .ListObjects
                            .FirstOrDefault(x => x.PackId == subscription.PackId)?.PackName ?? subscription.PackId,
                        IsLifetime = false
                    };
                }
            }
        }

        #endregion PacksProvider
    }
}
