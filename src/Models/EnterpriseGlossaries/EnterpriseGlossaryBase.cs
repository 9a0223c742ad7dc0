namespace Calrara.Fx.Models.EnterpriseGlossaries
{
    /// <summary>
    /// The data of an enterprise glossary to add.
    /// </summary>
    public class EnterpriseGlossaryBase
    {
    }
}
