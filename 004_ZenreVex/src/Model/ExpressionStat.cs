namespace ZenreVex.Model
{
    public class ExpressionStat : MultiEntity
    {
    }
}
