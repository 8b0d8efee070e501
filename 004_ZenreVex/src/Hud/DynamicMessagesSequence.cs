/*
 * Groups a first message with the actions that arrived before it for the same game. It also
 * carries the game number, table handle, source software, room and ordering indices. Type,
 * FirstMessage and StartHandMessage all read the first message, so Messages must not be empty, and
 * StartHandMessage is null when that message is not a StartHand.
 */
namespace ZenreVex.Hud
{
    using ZenreVex.Poker;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DynamicMessagesSequence
    {
        public List<IDynamicMessageData> Messages;

        public int IndexOnTable;

        public int IndexOverall;

        public DynamicMessageTypes Type => Messages.First().Type;

        public bool IsStarupMessage => Type == DynamicMessageTypes.StartHand;

        public IDynamicMessageData FirstMessage => Messages.First();

        public StartHandMessageData StartHandMessage => Messages.First() as StartHandMessageData;

        public long GameNumber;

        public IntPtr TableHwnd;

        public string IndexString => $"#{IndexOverall} (#{IndexOnTable})";

        public SideSoftware SideSoftware;

        public Rooms Room;

        /// <summary>
        /// True when early actions were appended after the first message.
        /// </summary>
        public bool ContainsEarlyActions => Messages.Count > 1;

        public DynamicMessagesSequence(IDynamicMessageData msg, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware, int indexOverall = 0, int indexOnTable = 0)
        {
            // The first message goes first so the properties that read First see it. Early actions
            // follow in the order they were stored.
            Messages = new List<IDynamicMessageData> { msg };

            if (earlyActions?.Count > 0)
                Messages.AddRange(earlyActions);

            GameNumber = msg.GameNumber;
            TableHwnd = msg.TableHwnd;
            SideSoftware = sideSoftware;
            Room = sideSoftware.ToRoom();
            IndexOnTable = indexOnTable;
            IndexOverall = indexOverall;
        }

        public override string ToString()
        {
            // With three messages and indices 5 and 2, this gives the first message's text, then "
            // + 3; #5 (#2)".
            return $"{Messages.FirstOrDefault()}{(Messages.Count > 1 ? " + " + Messages.Count : null)}; #{IndexOverall} (#{IndexOnTable})";
        }
    }
}
