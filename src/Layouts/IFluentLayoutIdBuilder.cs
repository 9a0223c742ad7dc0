using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// First step of the layout builder. A layout id has to be set before any other step becomes
/// available.
/// </summary>
public interface IFluentLayoutIdBuilder
{
    /// <summary>
    /// Set id of the layout. 
    /// </summary>
    /// <param name="layoutId">Id of the layout.</param>
    IFluentLayoutRootBuilder WithId(Guid layoutId);
}
