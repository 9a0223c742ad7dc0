using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Builder for an accordioned section. Each AddAccordion call adds one accordion, with its content
/// configured inside the callback.
/// </summary>
public interface IFluentLayoutAccordionedSectionBuilder
{
    /// <summary>
    /// Section to be added to the layout.
    /// </summary>
    Section<AccordionedSectionSettings> Section { get; }

    /// <summary>
    /// Add an accordian to the section.
    /// </summary>
    /// <param name="id">Id of the accordian.</param>
    /// <param name="accordionBuilder">Accordion to be added.</param>
    IFluentLayoutAccordionedSectionBuilder AddAccordion(Guid id, Action<IFluentLayoutAccordionBuilder> accordionBuilder);
}
