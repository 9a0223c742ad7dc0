/*
 * Fluent builder for one step of a stepped section. Each Add method takes a Guid id and either a
 * block function or a nested section-builder callback, and returns the same builder so calls
 * chain. Stepper exposes the item being built.
 */
using Calrara.Fx.Models.Blocks;
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts
{
    public interface IFluentLayoutStepperBuilder
    {
        SectionItem<SteppedSectionItemSettings> Stepper { get; }
        /// <summary>
        /// The new() constraint means the block type must have a parameterless constructor.
        /// </summary>
        IFluentLayoutStepperBuilder AddBlock<TBlock>(Guid id, Func<TBlock, TBlock> block) where TBlock : Block, new();
        IFluentLayoutStepperBuilder AddColumnedSection(Guid id, Action<IFluentLayoutColumnedSectionBuilder> sectionBuilder);
        IFluentLayoutStepperBuilder AddTabbedSection(Guid id, Action<IFluentLayoutTabbedSectionBuilder> tabbedSectionBuilder);
        IFluentLayoutStepperBuilder AddAccordionedSection(Guid id, Action<IFluentLayoutAccordionedSectionBuilder> accordionedSectionBuilder);
        IFluentLayoutStepperBuilder AddSteppedSection(Guid id, Action<IFluentLayoutSteppedSectionBuilder> steppedSectionBuilder);
    }
}
