namespace Calrara.Fx.Contexts
{
	/// <summary>
	/// Each call creates a fresh context with the defaults applied.
	/// </summary>
	public interface ICalraraAuthenticationContextFactory
	{
		/// <summary>
		/// Create an <see cref="ICalraraAuthenticationContext"/> with defaults set
		/// </summary>
		ICalraraAuthenticationContext CreateDefaultCalraraAuthenticationContext();
	}
}
