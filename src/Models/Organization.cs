namespace Calrara.Fx.Models
{
    /// <summary>
    /// The organization data.
    /// </summary>
    public class Organization
    {
    }
}
