/*
 * A single-method contract: Evaluate takes no input and returns a DrawEvaluationResult.
 */
namespace ZenreVex
{
    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }
}
