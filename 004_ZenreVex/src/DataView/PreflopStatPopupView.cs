using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The popup of a preflop (all its streets are preflop) stat; it shows the same lines as
    /// PostflopStatPopupView.
    /// </summary>
    public class PreflopStatPopupView : PostflopStatPopupView
    {
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter filter)
            : base(filterId, data, context, filter)
        {
        }
    }
}
