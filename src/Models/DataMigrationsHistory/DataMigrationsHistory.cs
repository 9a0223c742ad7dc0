namespace Calrara.Fx.Models.DataMigrationsHistory
{
    /// <summary>
    /// One record of a data migration that has run.
    /// </summary>
    public class DataMigrationsHistory
    {
    }
}
