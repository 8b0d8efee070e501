namespace ClientServerCommon
{
    /// <summary>
    /// What a table title tells of its game: the title, the table name, the game flags and the
    /// stakes (the buy-in in cents).
    /// </summary>
    public class TableTitleData
    {
        public string TableTitle;

        public string TableName;

        public bool IsHoldem;

        public bool IsOmaha;

        public bool IsLimit;

        public bool IsPotLimit;

        public bool IsTourney;

        public bool IsZoom;

        public bool IsCap;

        public double BBAmount;

        public double BuyinInCents;
    }
}
