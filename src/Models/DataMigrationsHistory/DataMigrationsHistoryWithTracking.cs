namespace Calrara.Fx.Models.DataMigrationsHistory
{
    /// <summary>
    /// The migration history together with its tracking state.
    /// </summary>
    public class DataMigrationsHistoryWithTracking
    {
    }
}
