namespace Calrara.Fx.Contexts
{
	/// <summary>
	/// Each call creates a fresh context with the defaults applied, not a shared one.
	/// </summary>
	public interface ICalraraContextFactory
	{

		/// <summary>
		/// Create an <see cref="ICalraraContext"/> with defaults set
		/// </summary>
		ICalraraContext CreateDefaultCalraraContext();
	}
}
