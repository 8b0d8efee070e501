/*
 * Lists the poker rooms the program tells apart and tags each with attributes. Every room gets an
 * abbreviation and a display name. Depending on the room, it may also get a window class name,
 * side software entries, hand-history converters and a Supported mark. The explicit integers, not
 * the order of declaration, identify each member, so changing a number changes which member a
 * given integer maps to. RoomsObsolete is an older, shorter table that reuses the same numbers for
 * the rooms it shares, and RoomsPriority is a separate two-level ranking.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker;

/// <summary>
/// The members fall into two groups. Seven carry both ClassName and Supported: Unrecognized,
/// PokerStars, PartyPoker, Winamax, Pacific, IPoker and WinningPokerNetwork. Every other member
/// carries HhConverters instead. No member has the value 6 or 8, so casting either number gives a
/// Rooms value with no name, and Enum.GetName returns null for it.
/// </summary>
public enum Rooms
{
    /// <summary>
    /// This member has the value 0, so default(Rooms) and any unassigned Rooms field read as
    /// Unrecognized. It is also marked Supported.
    /// </summary>
    [Abbreviation("Unrecognized")]
    [Name("Unrecognized")]
    [ClassName("Unrecognized")]
    [Supported]
    Unrecognized = 0,

    /// <summary>
    /// With four entries, this room has more side software than any other; Pacific is next with
    /// two.
    /// </summary>
    [Abbreviation("PS")]
    [Name("PokerStars")]
    [ClassName("PokerStarsTableFrameClass")]
    [SideSoftware(Hud.SideSoftware.StarsHelper, Hud.SideSoftware.SessionLord, Hud.SideSoftware.StarsCaption, Hud.SideSoftware.TableOptimizer)]
    [Supported]
    PokerStars = 10,

    /// <summary>
    /// PartyPoker and Pacific share the class name "#32770", so matching on ClassName alone yields
    /// both rooms.
    /// </summary>
    [Abbreviation("PP")]
    [Name("PartyPoker")]
    [ClassName("#32770")]
    [SideSoftware(Hud.SideSoftware.PartyCaption)]
    [Supported]
    PartyPoker = 11,

    /// <summary>
    /// Winamax is declared after value 11 but numbered 9, because position in the list has no
    /// effect on a member's value.
    /// </summary>
    [Abbreviation("WNX")]
    [Name("Winamax")]
    [ClassName("ApolloRuntimeContentWindow")]
    [Supported]
    Winamax = 9,

    [Abbreviation("BAAZI")]
    [Name("Baazi")]
    [HhConverters(HhConverters.PlanetConverter)]
    Baazi = 1,

    [Abbreviation("CR")]
    [Name("CheckRaise")]
    [HhConverters(HhConverters.PlanetConverter)]
    CheckRaise = 2,

    [Abbreviation("BETS")]
    [Name("BetSense")]
    [HhConverters(HhConverters.PlanetConverter)]
    BetSense = 3,

    [Abbreviation("MONB")]
    [Name("MonkeyBet")]
    [HhConverters(HhConverters.PlanetConverter)]
    MonkeyBet = 4,

    [Abbreviation("FP")]
    [Name("Fulpot")]
    [HhConverters(HhConverters.PlanetConverter)]
    Fulpot = 5,

    /// <summary>
    /// Microgaming is the only room with both SideSoftware and HhConverters, and the only
    /// SideSoftware room without a ClassName.
    /// </summary>
    [Abbreviation("MGN")]
    [Name("Microgaming")]
    [SideSoftware(Hud.SideSoftware.MPNTools)]
    [HhConverters(HhConverters.PlanetConverter)]
    Microgaming = 7,

    /// <summary>
    /// Here the abbreviation is PAC, while RoomsObsolete uses 888 for the same value, 14.
    /// </summary>
    [Abbreviation("PAC")]
    [Name("Pacific")]
    [ClassName("#32770")]
    [SideSoftware(Hud.SideSoftware.PacificCaption, Hud.SideSoftware.PacificCaption2)]
    [Supported]
    Pacific = 14,

    [Abbreviation("IP")]
    [Name("IPoker")]
    [ClassName("PTIODEVICE")]
    [SideSoftware(Hud.SideSoftware.IPokerTools)]
    [Supported]
    IPoker = 13,

    [Abbreviation("DBG")]
    [Name("Dollaro")]
    [HhConverters(HhConverters.PlanetConverter)]
    Dollaro = 12,

    /// <summary>
    /// The display Name "Winning" differs from the member name, so Enum.Parse on that string finds
    /// no member. Lookups by display name have to read the Name attribute instead.
    /// </summary>
    [Abbreviation("WPN")]
    [Name("Winning")]
    [ClassName("ATL:099AACD8")]
    [SideSoftware(Hud.SideSoftware.WPNTools)]
    [Supported]
    WinningPokerNetwork = 15,

    /// <summary>
    /// Display names may contain spaces and dots, as in "GG Network" and "Europe-bet.com", so they
    /// are not identifiers that Enum.Parse can map back.
    /// </summary>
    [Abbreviation("GG")]
    [Name("GG Network")]
    [HhConverters(HhConverters.PlanetConverter)]
    GGNet = 16,

    [Abbreviation("ENET")]
    [Name("Enet Poker")]
    [HhConverters(HhConverters.PlanetConverter)]
    EnetPoker = 17,

    [Abbreviation("KLAS")]
    [Name("Klas Poker")]
    [HhConverters(HhConverters.PlanetConverter)]
    KlasPoker = 18,

    [Abbreviation("PW")]
    [Name("Poker World")]
    [HhConverters(HhConverters.PlanetConverter)]
    PokerWorld = 19,

    [Abbreviation("OG")]
    [Name("Ourgame")]
    [HhConverters(HhConverters.PlanetConverter)]
    Ourgame = 20,

    /// <summary>
    /// BetOnline is the first of eight rooms that list KingsConverter alongside PlanetConverter.
    /// </summary>
    [Abbreviation("BON")]
    [Name("BetOnline")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    BetOnline = 21,

    [Abbreviation("BBET")]
    [Name("BIGBET.GE")]
    [HhConverters(HhConverters.PlanetConverter)]
    BIGBETGE = 22,

    [Abbreviation("BLFON")]
    [Name("BluffOnline")]
    [HhConverters(HhConverters.PlanetConverter)]
    BluffOnline = 23,

    [Abbreviation("BDAD")]
    [Name("BluffDaddy")]
    [HhConverters(HhConverters.PlanetConverter)]
    BluffDaddy = 24,

    [Abbreviation("CLMB")]
    [Name("Colombia Poker Live")]
    [HhConverters(HhConverters.PlanetConverter)]
    ColombiaPokerLive = 25,

    [Abbreviation("EUB")]
    [Name("Europe-bet.com")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    EuropeBetCom = 26,

    [Abbreviation("FTR")]
    [Name("FTR Poker")]
    [HhConverters(HhConverters.PlanetConverter)]
    FTRPoker = 27,

    [Abbreviation("GDF")]
    [Name("Poker GDFPLAY")]
    [HhConverters(HhConverters.PlanetConverter)]
    PokerGDFPLAY = 28,

    [Abbreviation("HR")]
    [Name("Highrollers")]
    [HhConverters(HhConverters.PlanetConverter)]
    Highrollers = 29,

    [Abbreviation("ITL")]
    [Name("Italy Live Poker")]
    [HhConverters(HhConverters.PlanetConverter)]
    ItalyLivePoker = 30,

    [Abbreviation("PMAN")]
    [Name("Poker Mania")]
    [HhConverters(HhConverters.PlanetConverter)]
    PokerMania = 31,

    [Abbreviation("MIRA")]
    [Name("Poker MIRA")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    PokerMIRA = 32,

    [Abbreviation("PDOM")]
    [Name("Pokerdom.com")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    PokerDom = 33,

    [Abbreviation("PMTCH")]
    [Name("Pokermatch")]
    [HhConverters(HhConverters.PlanetConverter)]
    Pokermatch = 34,

    [Abbreviation("RA")]
    [Name("RedArgentinaDePoker")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    RedArgentinaDePoker = 35,

    [Abbreviation("SBPD")]
    [Name("SekaBET.com")]
    [HhConverters(HhConverters.PlanetConverter)]
    SekaBETCom = 36,

    [Abbreviation("SBR")]
    [Name("Sekabet")]
    [HhConverters(HhConverters.PlanetConverter)]
    Sekabet = 37,

    [Abbreviation("SPP")]
    [Name("SpartanPoker.com")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    SpartanPokerCom = 38,

    [Abbreviation("SPG")]
    [Name("SportsBetting")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    SportsBetting = 39,

    [Abbreviation("TG")]
    [Name("TigerGaming")]
    [HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter)]
    TigerGaming = 40,

    [Abbreviation("VZLA")]
    [Name("Venezuela Poker Live")]
    [HhConverters(HhConverters.PlanetConverter)]
    VenezuelaPokerLive = 41,

    [Abbreviation("XM")]
    [Name("X Master")]
    [HhConverters(HhConverters.PlanetConverter)]
    XMaster = 42,

    [Abbreviation("PG")]
    [Name("PokerGrant")]
    [HhConverters(HhConverters.PlanetConverter)]
    PokerGrant = 43,

    [Abbreviation("GPEU")]
    [Name("GrandPokerEu")]
    [HhConverters(HhConverters.PlanetConverter)]
    GrandPokerEu = 44,

    [Abbreviation("RVB")]
    [Name("Revolutionbets")]
    [HhConverters(HhConverters.PlanetConverter)]
    Revolutionbets = 45,

    [Abbreviation("VBET")]
    [Name("Vbet")]
    [HhConverters(HhConverters.PlanetConverter)]
    Vbet = 46,

    [Abbreviation("W2D")]
    [Name("Win2Day")]
    [HhConverters(HhConverters.PlanetConverter)]
    Win2Day = 47,

    [Abbreviation("WWIN")]
    [Name("WWin")]
    [HhConverters(HhConverters.PlanetConverter)]
    WWin = 48,

    /// <summary>
    /// PokerMaster has the highest value, 49, and is the only room whose converter is
    /// PokerMasterPrivateConverter rather than PlanetConverter.
    /// </summary>
    [Abbreviation("PMS")]
    [Name("PokerMaster")]
    [HhConverters(HhConverters.PokerMasterPrivateConverter)]
    PokerMaster = 49
}

/// <summary>
/// PokerStars, PartyPoker, Winamax, IPoker, Pacific and WPN keep the numbers Rooms gives them, so
/// an integer cast between the two enums lands on the same room. Their abbreviations and names can
/// still differ: Pacific is 888 here, and WPN is named "WPN" rather than "Winning".
/// </summary>
public enum RoomsObsolete
{
    [Abbreviation("PS")]
    [Name("PokerStars")]
    [ClassName("PokerStarsTableFrameClass")]
    PokerStars = 10,

    [Abbreviation("PP")]
    [Name("PartyPoker")]
    [ClassName("#32770")]
    PartyPoker = 11,

    [Abbreviation("WNX")]
    [Name("Winamax")]
    [ClassName("ApolloRuntimeContentWindow")]
    Winamax = 9,

    [Abbreviation("IP")]
    [Name("IPoker")]
    [ClassName("PTIODEVICE")]
    IPoker = 13,

    [Abbreviation("888")]
    [Name("Pacific")]
    [ClassName("#32770")]
    Pacific = 14,

    [Abbreviation("WPN")]
    [Name("WPN")]
    [ClassName("ATL:099AACD8")]
    WPN = 15,

    [Abbreviation("UNREC")]
    [Name("Unrecognized  ")]
    [ClassName("Unrecongnized")]
    Unrecognized = 10
}

/// <summary>
/// High is 0, so it is the default value and sorts before Low in ascending order.
/// </summary>
public enum RoomsPriority
{
    High = 0,
    Low = 1
}
