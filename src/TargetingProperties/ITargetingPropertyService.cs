namespace Calrara.Fx.TargetingProperties;

/// <summary>
/// The targeting property service that keeps results in a cache; handed to the results calls.
/// </summary>
public interface ITargetingPropertyService
{
}
