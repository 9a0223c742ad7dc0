namespace Calrara.Fx.Models.JsonTypes
{
    /// <summary>
    /// The base of models that travel as JSON.
    /// </summary>
    public class CalraraJsonBase
    {
    }
}
