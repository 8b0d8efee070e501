namespace ZenreVex.Hud
{
    /// <summary>
    /// Kinds of side-software messages; the names are the first field of a message.
    /// </summary>
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal
    }
}
