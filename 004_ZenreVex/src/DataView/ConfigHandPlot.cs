using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
	[ProtoContract]
	public class ConfigHandPlot : SingleFileObject<ConfigHandPlot>
	{
		private static ConfigHandPlot _I;
		/// <summary>
		/// Only the first read creates and loads the instance; later reads return that same object,
		/// so all callers share one settings state.
		/// </summary>
		public static ConfigHandPlot I => _I ?? (_I = new ConfigHandPlot().Load());

		/// <summary>
		/// With IsRequired, protobuf-net writes this value even when it is false, the default.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public bool ShowStats { get; set; }

		[ProtoMember(2)]
		public bool HideNicknames { get; set; }

	    [ProtoMember(3)]
	    public int FontSize { get; set; } = 12;

	    public int GeneralFontSize => this.FontSize;
	    /// <summary>
	    /// With the default 12, the small size is 10 and the big size is 14.
	    /// </summary>
	    public int SmallFontSize => this.FontSize - 2;
	    public int BigFontSize => this.FontSize + 2;

        [ProtoMember(4)]
		public bool ShowActionInBb { get; set; } = false;

		[ProtoMember(5, IsRequired = true)]
		public bool ShowBetSizing { get; set; }

		[ProtoMember(6)]
		public bool HidePokerRoom { get; set; }

		public HandPlotOptions ToHandPlotOptions()
		{
			// Only four flags are copied; FontSize and HidePokerRoom are not part of the options.
			return new HandPlotOptions
			{
				AmountsInBigBlinds = ShowActionInBb,
				ShowStats = ShowStats,
				ShowBetSizings = ShowBetSizing,
				HideNicknames = HideNicknames
			};
		}
	}
}
