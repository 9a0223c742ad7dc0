namespace Calrara.Fx.Models.EnterpriseGlossaries
{
    /// <summary>
    /// Maps a glossary instance to a taxonomy.
    /// </summary>
    public class EnterpriseGlossaryTaxonomyMapping
    {
    }
}
