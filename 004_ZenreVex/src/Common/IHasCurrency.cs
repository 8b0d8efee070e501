using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Amounts kept in one currency.
    /// </summary>
    public interface IHasCurrency
    {
        Currencies Currency { get; }
    }
}
