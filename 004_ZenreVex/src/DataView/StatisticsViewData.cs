/*
 * Carries one player's statistics, hand, notes and game type to the stat views. Player, Nickname
 * and IsOmaha are computed from the other fields, and the alias title and reg flag are computed
 * once and then cached.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class StatisticsViewData : ICloneable<StatisticsViewData>
    {
        public PlayerStatisticsData Psd;

        public int HandsCount;

        public GameTypeOption GameTypeOption;

        public GameTypeStatData GameTypeStatData;

        public List<NoteGroup> NoteGroups;

        public Hand CurrentHand;

        public PlayerInHand PlayerInHand;

        public PlayerNotes PlayerNotes;

        public StatData StatData;

        public HashSet<int> FilterIdsWithNotes;

        public PlayerDynamicDisplayData PlayerDynamicDisplayData;

        /// <summary>
        /// The title is read from the alias key on first use and cached in the field that follows.
        /// </summary>
        public string PlayerAliasKeyTitle => playerAliasKeyTitle ?? (playerAliasKeyTitle = PlayerAliasKey.TitleUncached); string playerAliasKeyTitle;

        /// <summary>
        /// With no Psd, Player is the default NicknameRoom and Nickname is null.
        /// </summary>
        public NicknameRoom Player => Psd?.Player ?? default(NicknameRoom);

        public string Nickname => Psd?.Player.Nickname;

        public bool IsReg
        {
            get
            {
                // The answer is computed once. A live, non-dynamic hand with a seated player
                // decides from that player; otherwise the reg helper decides from nickname, room
                // and game type.
                if (!isRegHand.HasValue)
                    isRegHand = CurrentHand != null && !CurrentHand.IsDynamic && PlayerInHand != null
                        ? (PlayerInHand?.IsReg)
                        : Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption);
                return isRegHand.Value;
            }
        }
        bool? isRegHand;

        public bool IsOmaha => GameTypeOption.GameType.IsOmaha;

        public PlayerAliasKey PlayerAliasKey;

        /// <summary>
        /// Only the listed fields are copied; the referenced objects are shared between the copies,
        /// not duplicated.
        /// </summary>
        public StatisticsViewData Clone()
        {
            var statisticsViewData = new StatisticsViewData
            {
                Psd = Psd,
                HandsCount = HandsCount,
                GameTypeOption = GameTypeOption,
                GameTypeStatData = GameTypeStatData,
                NoteGroups = NoteGroups,
                CurrentHand = CurrentHand,
                PlayerNotes = PlayerNotes,
                StatData = StatData,
                PlayerAliasKey = PlayerAliasKey
            };

            return statisticsViewData;
        }

        /// <summary>
        /// This changes this instance and returns it, so earlier holders of the object also see the
        /// new StatData.
        /// </summary>
        public StatisticsViewData WithStatData(StatData statData)
        {
            this.StatData = statData;
            return this;
        }
    }
}
