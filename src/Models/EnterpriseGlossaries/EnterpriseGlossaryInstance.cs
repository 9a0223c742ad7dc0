namespace Calrara.Fx.Models.EnterpriseGlossaries
{
    /// <summary>
    /// A stored enterprise glossary.
    /// </summary>
    public class EnterpriseGlossaryInstance
    {
    }
}
