/*
 * Registers authentication services into the host's services: the host's user token provider and,
 * optionally, its auth service, then a scoped encryption token provider that forwards to the token
 * provider, and the user context handler. AddImplementations hands one action to the base class.
 * When that action runs, the host's callbacks call the Add methods here, and only then are the
 * fixed services added. Both auth service overloads share one slot key. Each token provider
 * overload adds a plain scoped registration on every call.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Security;
using Calrara.Fx.Users;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the host's user token provider and sign-in service, and the user context handler.
    /// </summary>
    internal class AuthenticationConfiguration : CalraraHostConfigurationBase, IFxAuthenticationRequiredImplementations, IFxAuthenticationOptionalImplementations
    {
        public AuthenticationConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        private class ImplementationKeys
        {
            public const string AuthService = "6a1f2e0b-95c4-4d3a-a6f8-0c7e2b51d934";
        }

        public void AddImplementations(Action<IFxAuthenticationRequiredImplementations> requiredImplementations, Action<IFxAuthenticationOptionalImplementations> optionalImplementations = null)
        {
            AddImplementationsInternal(services =>
            {
                // RunOneTimeOnly keys on this lambda's method, which is the same on every call, so
                // a second AddImplementations in the same configuration runs none of its
                // callbacks.
                Config.RunOneTimeOnly(() =>
                {
                    requiredImplementations(this);
                    optionalImplementations?.Invoke(this);

                    // The token provider also encrypts and decrypts the token.
                    services.AddScoped<IEncryptionUserTokenProvider>(sp => sp.GetRequiredService<ICalraraUserTokenProvider>());
                    services.AddScoped<IUserContextHandler, UserContextHandler>();
                });
            });
        }

        /// <summary>
        /// This is not slot-keyed: each call adds another scoped registration, and the service
        /// provider resolves the last one.
        /// </summary>
        public IFxAuthenticationRequiredImplementations AddUserTokenProvider(Func<IServiceProvider, ICalraraUserTokenProvider> implementationFactory)
        {
            AddService(services => services.AddScoped(implementationFactory));
            return this;
        }

        public IFxAuthenticationRequiredImplementations AddUserTokenProvider<T>() where T : class, ICalraraUserTokenProvider
        {
            AddService(services => services.AddScoped<ICalraraUserTokenProvider, T>());
            return this;
        }

        public IFxAuthenticationOptionalImplementations AddAuthService(Func<IServiceProvider, IAuthService> implementationFactory)
        {
            AddScopedOnce(ImplementationKeys.AuthService, implementationFactory);
            return this;
        }

        public IFxAuthenticationOptionalImplementations AddAuthService<T>() where T : class, IAuthService
        {
            AddScopedOnce<IAuthService, T>(ImplementationKeys.AuthService);
            return this;
        }
    }
}
