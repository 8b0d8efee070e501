/*
 * Holds one stored hand-history text with its database id and room.
 */
using ZenreVex.Poker;

namespace ZenreVex.Import.Entities
{
	public class HandHistoryFromDb
	{
		public int HhDatabaseId;
		public string Hh;
		public Rooms Room;
	}
}
