/*
 * Adds a fixed set of business service registrations, mostly scoped with one singleton, and the
 * host chooses none of them.
 */
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.AuditLogs;
using Calrara.Fx.EnterpriseProperties;
using Calrara.Fx.Identities;
using Calrara.Fx.Security;
using Calrara.Fx.SystemEmail;
using Calrara.Fx.Tags;
using Calrara.Fx.TargetingProperties;
using Calrara.Fx.Translation;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the platform's business services over HTTP, scoped like the client they use.
    /// </summary>
    internal class BusinessServicesConfiguration : CalraraHostConfigurationBase
    {
        public BusinessServicesConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        public void AddImplementations()
        {
            AddImplementationsInternal(services =>
            {
                // RunOneTimeOnly guards this lambda, so calling AddImplementations twice in one
                // configuration registers each service once, not twice.
                Config.RunOneTimeOnly(() =>
                {
                    services.AddScoped<ITagsService, TagsServiceOverHttp>();
                    services.AddScoped<ISystemEmailService, SystemEmailServiceOverHttp>();
                    services.AddScoped<ITranslatorTextService, TranslatorTextService>();
                    services.AddScoped<IAuditLogService, AuditLogServiceOverHttp>();
                    services.AddScoped<IEnterprisePropertyServiceWithoutCache, EnterprisePropertyServiceWithoutCache>();
                    services.AddScoped<ITargetingPropertyServiceWithoutCache, TargetingPropertyServiceWithoutCache>();
                    services.AddScoped<IIdentityService, IdentityService>();
                    // It is registered as its own concrete type, so consumers must ask for
                    // UserIdentityPropertyBagService itself.
                    services.AddScoped<UserIdentityPropertyBagService>();
                    // As a singleton, one instance lives for the whole service provider and is
                    // shared across scopes, unlike the scoped services around it.
                    services.AddSingleton<IIdentityCacheHandler, IdentityCacheHandler>();
                    services.AddScoped<IAzureAdResources, AzureAdResources>();
                });
            });
        }
    }
}
