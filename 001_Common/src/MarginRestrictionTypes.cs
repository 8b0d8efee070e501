namespace Common
{
    /// <summary>
    /// Which edges of its container an element moved by MovingHelper may not leave.
    /// </summary>
    public enum MarginRestrictionTypes
    {
        None,
        LeftTop
    }
}
