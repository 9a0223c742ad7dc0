/*
 * Registers a localization provider only when the host gives one in its optional callback; no
 * default provider is added here.
 */
using System;
using Calrara.Fx.Localization;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the host's localization provider, when it gives one.
    /// </summary>
    internal class LocalizationConfiguration : CalraraHostConfigurationBase, IFxLocalizationOptionalImplementations
    {
        public LocalizationConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        private class ImplementationKeys
        {
            public const string LocalizationProvider = "e5d93b6c-2f47-4c18-b0a9-41c6e8f7d253";
        }

        public void AddImplementations(Action<IFxLocalizationOptionalImplementations> optionalImplementations = null)
        {
            // With a null callback, the one-time action still runs and records this lambda, but it
            // registers nothing.
            AddImplementationsInternal(services => Config.RunOneTimeOnly(() => optionalImplementations?.Invoke(this)));
        }

        public IFxLocalizationOptionalImplementations AddLocalizationProvider(Func<IServiceProvider, ILocalizationProvider> implementationFactory)
        {
            AddScopedOnce(ImplementationKeys.LocalizationProvider, implementationFactory);
            return this;
        }

        /// <summary>
        /// This shares the LocalizationProvider slot key with the factory overload, so the two
        /// compete for the same slot.
        /// </summary>
        public IFxLocalizationOptionalImplementations AddLocalizationProvider<T>() where T : class, ILocalizationProvider
        {
            AddScopedOnce<ILocalizationProvider, T>(ImplementationKeys.LocalizationProvider);
            return this;
        }
    }
}
