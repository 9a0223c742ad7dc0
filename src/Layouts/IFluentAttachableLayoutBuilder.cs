using Calrara.Fx.Models.Blocks;
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Fluent builder for the sections of a layout, generic over the builder it returns to. Attach ends
/// the chain and returns that parent builder, so the chain can go on at the parent. Sections are
/// added in call order. FindLayoutItem can only change items that were already added earlier in the
/// chain.
/// </summary>
public interface IFluentAttachableLayoutBuilder<TAttachableTo>
{
    /// <summary>
    /// Add a columned section to the layout.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Section to be added to the page.</param>
    IFluentAttachableLayoutBuilder<TAttachableTo> WithColumnedSection(Guid id, Action<IFluentLayoutColumnedSectionBuilder> sectionBuilder);

    /// <summary>
    /// Add a tabbed section to the layout.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Tabbed section to be added to the page.</param>
    IFluentAttachableLayoutBuilder<TAttachableTo> WithTabbedSection(Guid id, Action<IFluentLayoutTabbedSectionBuilder> sectionBuilder);

    /// <summary>
    /// Add aa accordian section to the layout.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Accordian section to be added to the page.</param>
    IFluentAttachableLayoutBuilder<TAttachableTo> WithAccordionedSection(Guid id, Action<IFluentLayoutAccordionedSectionBuilder> sectionBuilder);


    /// <summary>
    /// Add a stepped section to the layout.
    /// </summary>
    /// <param name="id">Id of the section.</param>
    /// <param name="sectionBuilder">Stepped section to be added to the page.</param>
    IFluentAttachableLayoutBuilder<TAttachableTo> WithSteppedSection(Guid id, Action<IFluentLayoutSteppedSectionBuilder> sectionBuilder);

    /// <summary>
    /// Lets you modify any already added layout item.
    /// </summary>
    /// <param name="id">Id of the layout item.</param>
    /// <param name="blockModifier">Func to modify the block.</param>
    IFluentAttachableLayoutBuilder<TAttachableTo> FindLayoutItem<TBlock>(Guid id, Func<TBlock, TBlock> blockModifier) where TBlock : LayoutItem, new();

    /// <summary>
    /// Ends this builder and returns the parent builder it was attached to.
    /// </summary>
    TAttachableTo Attach();
}
