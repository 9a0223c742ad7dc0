/*
 * Declares two asynchronous startup contracts. One receives an IServiceProvider from which to
 * instantiate singletons; the other runs a parameterless startup operation returning ValueTask.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Contexts;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Localization;
using Calrara.Fx.Messaging;
using Calrara.Fx.Queues;
using Calrara.Fx.Security;
using Calrara.Fx.Users;

namespace Calrara.Fx.HostConfiguration
{
    public interface IStartupSingletons
    {
        ValueTask InstantiateAllAsync(IServiceProvider serviceProvider);

    }

    public interface IStartupOperation
    {
        public ValueTask RunAsStartupAsync();
    }
}
