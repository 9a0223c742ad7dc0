/*
 * Fluent builder for one tab of a tabbed section. Blocks and columned, tabbed or accordioned
 * sections are added by id, each Add returns the builder for chaining, and Tab exposes the item
 * built.
 */
using Calrara.Fx.Models.Blocks;
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts
{
    public interface IFluentLayoutTabBuilder
    {
        SectionItem<TabbedSectionItemSettings> Tab { get; }
        IFluentLayoutTabBuilder AddBlock<TBlock>(Guid id, Func<TBlock, TBlock> block) where TBlock : Block, new();
        IFluentLayoutTabBuilder AddColumnedSection(Guid id, Action<IFluentLayoutColumnedSectionBuilder> sectionBuilder);
        IFluentLayoutTabBuilder AddTabbedSection(Guid id, Action<IFluentLayoutTabbedSectionBuilder> tabbedSectionBuilder);
        IFluentLayoutTabBuilder AddAccordionedSection(Guid id, Action<IFluentLayoutAccordionedSectionBuilder> accordionedSectionBuilder);
    }
}
