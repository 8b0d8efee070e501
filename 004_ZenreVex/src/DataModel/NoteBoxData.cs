/*
 * Holds note content as a XAML document string plus a list of noted hands, both serialized by
 * protobuf. Whitespace-only text with no hands counts as empty, and ToString prints both parts
 * line by line.
 */
using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	[Serializable, ProtoContract]
	public class NoteBoxData
	{
		[ProtoMember(1)]
		public String DocumentsXaml;

		[ProtoMember(2)]
		public List<NotedHand> NotedHands = new List<NotedHand>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			return String.IsNullOrWhiteSpace(DocumentsXaml) && NotedHands.Count == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override String ToString()
		{
			return String.Format("NoteBoxData. \n{0} == {1}\n{2} = \n{3}", "DocumentsXaml", DocumentsXaml, "NotedHands",
								 NotedHands.AggregateToStr(x => x.ToString(), "\n"));
		}
	}
}
