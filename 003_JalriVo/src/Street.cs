namespace JalriVo {
    /// <summary>
    /// ZenreVex names the streets Pf/Fl/Tn/Rv. Enum.ToString() finds a value by binary search
    /// over the members in this order, which lands on the full names (hand histories print them).
    /// </summary>
    public enum Street {
        Pf = Preflop,
        Preflop = 0,
        Fl = Flop,
        Flop = 1,
        Tn = Turn,
        Turn = 2,
        River = 3,
        Rv = River
    }
}
