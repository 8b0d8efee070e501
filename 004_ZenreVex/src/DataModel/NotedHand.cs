/*
 * Hand-history text kept with a note, plus an offset index; ToString shows only the history's
 * first line.
 */
using System;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	[Serializable, ProtoContract]
	public class NotedHand
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override String ToString()
		{
			// Hh must be non-null here because Split is called on it.
			return String.Format("NotedHand. {0} = {1}, Hh = {2}...", "OffsetIndex", OffsetIndex, Hh.Split('\n')[0]);
		}

		[ProtoMember(1)]
		public String Hh;

		[ProtoMember(2)]
		public Int32 OffsetIndex;
	}
}
