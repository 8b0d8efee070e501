namespace ZenreVex.Poker
{
    /// <summary>
    /// A tournament known by name, with its buy-in and rake.
    /// </summary>
    public class SpecialTournamentInfo
    {
        public SpecialTournamentInfo(string name, double buyIn, double rake, Currencies currency)
        {
            Name = name;
            BuyIn = buyIn;
            Rake = rake;
            Currency = currency;
        }

        public string Name { get; }
        public double BuyIn { get; }
        public double Rake { get; }
        public Currencies Currency { get; }
    }
}
