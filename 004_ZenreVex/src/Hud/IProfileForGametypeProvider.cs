using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD profile and the main popup profile that a game type's tables show.
    /// </summary>
    public interface IProfileForGametypeProvider
    {
        HudProfile GetHudProfile(GameTypeInHand gameType);

        PopupProfile GetPopupProfile(GameTypeInHand gameType);
    }

    /// <summary>
    /// The profile chosen for the first of the user's game types that the hand's game fits (game,
    /// cash or tournament); without a choice, the first HUD profile there is.
    /// </summary>
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameTypeInHand gameType)
        {
            GameTypeOption option = ConfigGameTypes.I.GameTypes.FirstOrDefault(x =>
                x.HudProfileId != 0 && x.GameType != null &&
                (!x.GameType.IsHoldem || gameType.IsHoldem) && (!x.GameType.IsOmaha || gameType.IsOmaha) &&
                (!x.GameType.IsCash || gameType.IsCash) && (!x.GameType.IsTourney || gameType.IsTourney));

            return option?.HudProfileId.GetEntity<HudProfile>() ??
                   Workflow.Get<Repository<HudProfile>>()?.ListObjects.FirstOrDefault();
        }

        public PopupProfile GetPopupProfile(GameTypeInHand gameType)
        {
            return Workflow.Get<Repository<PopupProfile>>()?.ListObjects.FirstOrDefault();
        }
    }
}
