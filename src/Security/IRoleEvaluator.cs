namespace Calrara.Fx.Security
{
    /// <summary>
    /// Marker of every role evaluator that IRoleEvaluatorResolver can find.
    /// </summary>
    public interface IRoleEvaluator
    {
    }
}
