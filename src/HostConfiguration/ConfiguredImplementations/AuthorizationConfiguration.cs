/*
 * Registers the host's authorization services with a dependency injection container, with every
 * registration wrapped in a delegate passed to Config.RunOneTimeOnly inside
 * AddImplementationsInternal. Core services are added directly as scoped. Four helper interfaces
 * go through AddScopedOnce under fixed keys, either by factory or by type. A caller's choice and
 * the default for the same interface therefore share one key. The caller's callback receives this
 * object as IFxAuthorizationOptionalImplementations and runs before the default helpers are
 * registered, and each registration method returns this so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Caching;
using Calrara.Fx.Messaging;
using Calrara.Fx.Security;
using System;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    internal class AuthorizationConfiguration : CalraraHostConfigurationBase, IFxAuthorizationOptionalImplementations, IICalraraConfiguredImplementations
    {
        public AuthorizationConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        /// <summary>
        /// Fixed string keys passed to AddScopedOnce. The factory overload and the generic overload
        /// for an interface use the same constant, so both name one slot.
        /// </summary>
        private class ImplementationKeys
        {
            public const string GroupService = "acf593a8-fc3c-4507-a066-19ef62e0adac";
            public const string PermissionStoreChangeHelper = "cf61fd79-6fa7-4fa0-87cd-44781654d618";
            public const string PermissionStoreHelper = "010ba596-bb14-41dc-b6d7-bb85f34b8923";
            public const string PermissionResourceStoreHelper = "a0af5ed5-b758-427f-be60-039441622691";
            public const string RoleResourceResolver = "44951ca5-0009-4be2-baa6-907d8d25d777";
            public const string GroupServiceCacheHandler = "958b2599-5049-45f9-96f2-9e130d7db98f";
        }

        /// <summary>
        /// optionalImplementations may be null; the null-conditional call then skips it and only
        /// the defaults below are registered.
        /// </summary>
        public void AddImplementations(Action<IFxAuthorizationOptionalImplementations> optionalImplementations = null)
        {
            AddImplementationsInternal(services =>
            {
                Config.RunOneTimeOnly(() =>
                {
                    services.AddScoped<ICalraraAuthorizationService, CalraraAuthorizationService>();
                    services.AddScoped<IPermissionStore, PermissionStore>();
                    services.AddScoped<IPermissionResourceStore, PermissionResourceStore>();
                    services.AddScoped<IRoleEvaluatorResolver, RoleEvaluatorResolver>();

                    // Default cache handler.
                    Config.AddStartupSingleton().For<PermissionStoreCacheHandler>(sp =>
                        new PermissionStoreCacheHandler(sp.GetRequiredService<IMessageBus>(), sp.GetRequiredService<ICalraraMemoryDependencyCache>()));

                    // Let the user override default implementations
                    optionalImplementations?.Invoke(this);

                    // Default helper over http
                    services.AddScoped<IPermissionStoreChangedHelperOverHttp, PermissionStoreChangedHelper>();
                    // Registered directly rather than through a key, so no method of the optional
                    // interface can replace it.
                    services.AddScoped<IPermissionStoreChangedHelperForCurrentIdentity, PermissionStoreChangedHelperForCurrentIdentity>();
                    ((IFxAuthorizationOptionalImplementations)this).AddPermissionStoreHelper<PermissionStoreHelper>();
                    // The default change helper is a factory that resolves
                    // IPermissionStoreChangedHelperOverHttp. Within one scope, both interfaces
                    // therefore yield the same scoped PermissionStoreChangedHelper instance rather
                    // than two.
                    AddPermissionStoreChangeHelper(sp => sp.GetRequiredService<IPermissionStoreChangedHelperOverHttp>());
                    ((IFxAuthorizationOptionalImplementations)this).AddPermissionResourceStoreHelper<PermissionResourceStoreHelper>();
                    ((IFxAuthorizationOptionalImplementations)this).AddRoleResourceResolver<DefaultRoleResourceResolver>();
                });
            });
        }

        public IFxAuthorizationOptionalImplementations AddPermissionStoreChangeHelper(Func<IServiceProvider, IPermissionStoreChangedHelper> implementationFactory)
        {
            // Uses the same key as the generic AddPermissionStoreChangeHelper<T>, so a factory and
            // a type given for this interface register against one slot.
            AddScopedOnce<IPermissionStoreChangedHelper>(ImplementationKeys.PermissionStoreChangeHelper, implementationFactory);
            // Returning this lets calls chain inside the optionalImplementations callback.
            return this;
        }

        public IFxAuthorizationOptionalImplementations AddPermissionStoreHelper(Func<IServiceProvider, IPermissionStoreHelper> implementationFactory)
        {
            AddScopedOnce<IPermissionStoreHelper>(ImplementationKeys.PermissionStoreHelper, implementationFactory);
            return this;
        }

        public IFxAuthorizationOptionalImplementations AddRoleResourceResolver(Func<IServiceProvider, IRoleResourceResolver> implementationFactory)
        {
            AddScopedOnce<IRoleResourceResolver>(ImplementationKeys.RoleResourceResolver, implementationFactory);
            return this;
        }

        /// <summary>
        /// Type-based counterpart of the factory overload, keyed by the same constant.
        /// </summary>
        IFxAuthorizationOptionalImplementations IFxAuthorizationOptionalImplementations.AddPermissionStoreChangeHelper<T>()
        {
            AddScopedOnce<IPermissionStoreChangedHelper, T>(ImplementationKeys.PermissionStoreChangeHelper);
            return this;
        }

        IFxAuthorizationOptionalImplementations IFxAuthorizationOptionalImplementations.AddPermissionStoreHelper<T>()
        {
            AddScopedOnce<IPermissionStoreHelper, T>(ImplementationKeys.PermissionStoreHelper);
            return this;
        }

        IFxAuthorizationOptionalImplementations IFxAuthorizationOptionalImplementations.AddRoleResourceResolver<T>()
        {
            AddScopedOnce<IRoleResourceResolver, T>(ImplementationKeys.RoleResourceResolver);
            return this;
        }

        /// <summary>
        /// Pairs with the generic overload below through the PermissionResourceStoreHelper key.
        /// </summary>
        public IFxAuthorizationOptionalImplementations AddPermissionResourceStoreHelper(Func<IServiceProvider, IPermissionResourceStoreHelper> implementationFactory)
        {
            AddScopedOnce<IPermissionResourceStoreHelper>(ImplementationKeys.PermissionResourceStoreHelper, implementationFactory);
            return this;
        }

        /// <summary>
        /// Same key as the factory overload above.
        /// </summary>
        IFxAuthorizationOptionalImplementations IFxAuthorizationOptionalImplementations.AddPermissionResourceStoreHelper<T>()
        {
            AddScopedOnce<IPermissionResourceStoreHelper, T>(ImplementationKeys.PermissionResourceStoreHelper);
            return this;
        }
    }
}
