namespace Calrara.Fx.Models.ConnectedTenant
{
    /// <summary>
    /// A tenant connected to the current one.
    /// </summary>
    public class ConnectedTenant
    {
    }
}
