/*
 * Contract for reading one seat line from a StringReader cursor.
 */
namespace ZenreVex.ParseAndProcess.Parsers
{
    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize);
    }
}
