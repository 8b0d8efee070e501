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
        HudProfile GetHudProfile(GameTypeOption gameType);

        PopupProfile GetPopupProfile(GameTypeInHand gameType);
    }

    /// <summary>
    /// The profile the hand's game type names (HudProfileId); without one, the first HUD profile
    /// there is. A game type names no popup profile, so the popup is the first popup profile.
    /// </summary>
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameTypeOption gameType)
        {
            return gameType.HudProfileId.GetEntity<HudProfile>() ??
                   Workflow.Get<Repository<HudProfile>>()?.ListObjects.FirstOrDefault();
        }

        public PopupProfile GetPopupProfile(GameTypeInHand gameType)
        {
            return Workflow.Get<Repository<PopupProfile>>()?.ListObjects.FirstOrDefault();
        }
    }
}
