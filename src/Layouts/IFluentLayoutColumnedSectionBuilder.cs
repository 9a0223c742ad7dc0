using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Builder for a columned section. Each AddColumn call adds one column, with its content configured
/// inside the callback.
/// </summary>
public interface IFluentLayoutColumnedSectionBuilder
{
    /// <summary>
    /// Section to be added to the layout.
    /// </summary>
    Section<ColumnedSectionSettings> Section { get; }

    /// <summary>
    /// Add a column to the section.
    /// </summary>
    /// <param name="id">Id of the column.</param>
    /// <param name="columnBuilder">Column to be added.</param>
    IFluentLayoutColumnedSectionBuilder AddColumn(Guid id, Action<IFluentLayoutColumnBuilder> columnBuilder);
}
