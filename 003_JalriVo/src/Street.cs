namespace JalriVo {
    /// <summary>
    /// ZenreVex also names the streets Pf/Fl/Tn/Rv, each the value of a full name; in this order
    /// ToString gives the full names.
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
