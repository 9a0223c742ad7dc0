using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts;

/// <summary>
/// Builder for a stepped section. Each AddStepper call adds one stepper, configured inside the
/// callback.
/// </summary>
public interface IFluentLayoutSteppedSectionBuilder
{
    /// <summary>
    /// Section to be added to the layout.
    /// </summary>
    Section<SteppedSectionSettings> Section { get; }

    /// <summary>
    /// Add a stepper to the stepped section.
    /// </summary>
    /// <param name="id">Id of the stepper.</param>
    /// <param name="stepperBuilder">Stepper to be added to the section.</param>
    IFluentLayoutSteppedSectionBuilder AddStepper(Guid id, Action<IFluentLayoutStepperBuilder> stepperBuilder);
}
