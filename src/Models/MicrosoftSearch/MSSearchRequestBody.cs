namespace Calrara.Fx.Models.MicrosoftSearch
{
    /// <summary>
    /// The body of a Microsoft Search request.
    /// </summary>
    public class MSSearchRequestBody
    {
    }
}
