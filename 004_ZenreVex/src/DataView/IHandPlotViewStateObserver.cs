namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when a player's name is clicked in the hand plot, so that the plot shows him highlighted.
    /// </summary>
    public interface IHandPlotViewStateObserver
    {
        void OnPlayerHighlighted(string nickname);
    }
}
