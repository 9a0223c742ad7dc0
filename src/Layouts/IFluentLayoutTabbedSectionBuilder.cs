/*
 * Builds a tabbed section whose tabs are each added by Guid and configured through a tab-builder
 * callback.
 */
using Calrara.Fx.Models.Layouts;
using System;

namespace Calrara.Fx.Layouts
{
    public interface IFluentLayoutTabbedSectionBuilder
    {
        Section<TabbedSectionSettings> Section { get; }
        IFluentLayoutTabbedSectionBuilder AddTab(Guid id, Action<IFluentLayoutTabBuilder> tabBuilder);
    }
}
