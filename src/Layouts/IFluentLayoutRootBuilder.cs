using Calrara.Fx.Models.Layouts;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Root of the layout builder. WithLayout adds the sections, and AsLayout or AsJson then builds the
/// finished result.
/// </summary>
public interface IFluentLayoutRootBuilder
{
    /// <summary>
    /// Set default sections of the layout.
    /// </summary>
    IFluentAttachableLayoutBuilder<IFluentLayoutRootBuilder> WithLayout();

    /// <summary>
    /// Build the layout.
    /// </summary>
    Layout AsLayout();

    /// <summary>
    /// Build the layout as a json string.
    /// </summary>
    string AsJson();
}
