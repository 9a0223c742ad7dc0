using Calrara.Fx.Models.Blocks;
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Fluent builder for one column inside a columned section. A column can hold blocks and nested
/// columned, tabbed or accordioned sections. Every Add call returns this same builder so calls can
/// be chained.
/// </summary>
public interface IFluentLayoutColumnBuilder
{
    /// <summary>
    /// Column to be added to section.
    /// </summary>
    SectionItem<ColumnedSectionItemSettings> Column { get; }

    /// <summary>
    /// Add a block to the column.
    /// </summary>
    /// <typeparam name="TBlock">Type of block to be added.</typeparam>
    /// <param name="id">Id of the block.</param>
    /// <param name="block">Block to be added.</param>
    public IFluentLayoutColumnBuilder AddBlock<TBlock>(Guid id, Func<TBlock, TBlock> block) where TBlock : Block, new();

    /// <summary>
    /// Add a columned section to the section.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Columned section to be added.</param>
    public IFluentLayoutColumnBuilder AddColumnedSection(Guid id, Action<IFluentLayoutColumnedSectionBuilder> sectionBuilder);

    /// <summary>
    /// Add a tabbed section to the column.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="tabbedSectionBuilder">Tabbed section to be added.</param>
    public IFluentLayoutColumnBuilder AddTabbedSection(Guid id, Action<IFluentLayoutTabbedSectionBuilder> tabbedSectionBuilder);

    /// <summary>
    /// Add a accordioned section to the column.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="accordionedSectionBuilder">Accordioned section to be added.</param>
    public IFluentLayoutColumnBuilder AddAccordionedSection(Guid id, Action<IFluentLayoutAccordionedSectionBuilder> accordionedSectionBuilder);
}
