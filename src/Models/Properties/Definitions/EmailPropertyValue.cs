namespace Calrara.Fx.Models.Properties.Definitions
{
    /// <summary>
    /// The value of an e-mail property.
    /// </summary>
    public class EmailPropertyValue
    {
        public EmailValue Value { get; set; }
    }

    /// <summary>
    /// An e-mail address.
    /// </summary>
    public class EmailValue
    {
        public string Email { get; set; }
    }
}
