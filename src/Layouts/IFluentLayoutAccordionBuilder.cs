using Calrara.Fx.Models.Blocks;
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Fluent builder for one accordion inside an accordioned section. It holds blocks and nested
/// sections, which lets layouts nest to any depth. Every Add call returns this same builder so
/// calls can be chained.
/// </summary>
public interface IFluentLayoutAccordionBuilder
{
    /// <summary>
    /// Accordion to be added to section.
    /// </summary>
    SectionItem<AccordionedSectionItemSettings> Accordion { get; }

    /// <summary>
    /// Add a block to the accordion.
    /// </summary>
    /// <typeparam name="TBlock">Type of block to be added to accordion.</typeparam>
    /// <param name="id">Id of the block.</param>
    /// <param name="block">Block to be added to accordion.</param>
    public IFluentLayoutAccordionBuilder AddBlock<TBlock>(Guid id, Func<TBlock, TBlock> block) where TBlock : Block, new();

    /// <summary>
    /// Add a columned section to the accordion.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Columned section to be added.</param>
    public IFluentLayoutAccordionBuilder AddColumnedSection(Guid id, Action<IFluentLayoutColumnedSectionBuilder> sectionBuilder);

    /// <summary>
    /// Add a tabbed section to the accordion.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="tabbedSectionBuilder">Tabbed section to be added.</param>
    public IFluentLayoutAccordionBuilder AddTabbedSection(Guid id, Action<IFluentLayoutTabbedSectionBuilder> tabbedSectionBuilder);

    /// <summary>
    /// Add a accordioned section to the accordion.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="accordionedSectionBuilder">Accordioned section to be added.</param>
    public IFluentLayoutAccordionBuilder AddAccordionedSection(Guid id, Action<IFluentLayoutAccordionedSectionBuilder> accordionedSectionBuilder);
}
