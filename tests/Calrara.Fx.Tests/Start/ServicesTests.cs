/*
 * Exercises the audit-log, enterprise-property, queue and targeting-property services as resolved
 * from a provider built by StandInFixture.StartAsync, whose configuration points every service at
 * the in-process server. ServiceAsync runs a full start per call and resolves the service from a
 * new scope, so two calls give independent instances with independent cached state. The server and
 * its ServiceData live for the whole collection, so assertions filter by ids or "start-" messages
 * the test created itself. A test that changes a server setting puts it back in a finally block so
 * later tests see the default again.
 */
using Calrara.Fx.AuditLogs;
using Calrara.Fx.EnterpriseProperties;
using Calrara.Fx.Models.AuditLogs;
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.TargetingProperties;
using Calrara.Fx.Queues;
using Calrara.Fx.TargetingProperties;
using Calrara.Fx.Users;
using CalraraStubs.Server;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Types = Calrara.Fx.Constants.EnterprisePropertyDataTypes;

namespace Calrara.Fx.Tests.Start
{
    /// <summary>
    /// Audit logs, enterprise properties, queues and targeting properties through the start
    /// against the stand-in server.
    /// </summary>
    [Collection(StartCollection.Name)]
    public class ServicesTests
    {
        /// <summary>
        /// User identities whose Guids the server knows; StartTests shows that the "bo-token-key"
        /// token resolves to the same Guid as Bo.
        /// </summary>
        private static readonly UserIdentity Ada = new(new Guid("a3c5e7f9-1b2d-4f6a-8c0e-000000000001"));
        private static readonly UserIdentity Bo = new(new Guid("a3c5e7f9-1b2d-4f6a-8c0e-000000000002"));
        /// <summary>
        /// Ids of targeting properties the server already holds; the targeting test reads the token
        /// user's terms for them and expects Departments to outlive the terminated property.
        /// </summary>
        private static readonly Guid Departments = new("c4d5e6f7-0000-4a1b-9c2d-000000000001");
        private static readonly Guid Countries = new("c4d5e6f7-0000-4a1b-9c2d-000000000002");

        private readonly StandInFixture fixture;

        public ServicesTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Resolved from the server's own container on every access, so a test checks what the
        /// server actually stored rather than what the client returned.
        /// </summary>
        private ServiceData Data => fixture.Server.Services.GetRequiredService<ServiceData>();

        /// <summary>
        /// Each call starts a new client provider with the given secret, so passing "wrong" gives a
        /// service whose calls the server refuses.
        /// </summary>
        private async Task<T> ServiceAsync<T>(string clientSecret = StandInFixture.ClientSecret)
        {
            var provider = await fixture.StartAsync(clientSecret: clientSecret);
            return provider.CreateScope().ServiceProvider.GetRequiredService<T>();
        }

        [Fact]
        public async Task AuditLogEntriesAreKeptWhileLoggingIsEnabled()
        {
            var logs = await ServiceAsync<IAuditLogService>();

            var settings = await logs.GetSettingsAsync();
            var one = await logs.AddAsync(new AuditLog { Message = "start-one" });
            var several = await logs.AddLogsAsync(new List<AuditLog> { new() { Message = "start-two" }, new() { Message = "start-three" } });

            Assert.True(settings.EnableLogging);
            // Ids are handed out consecutively: if the single add got 7, the batch gets 8 and 9 in
            // list order.
            Assert.Equal(new[] { one.Id + 1, one.Id + 2 }, several.Select(l => l.Id));
            // Filtering on Id >= one.Id keeps only this test's entries; this works because tests
            // in the collection run one at a time and no other entries are added in between.
            Assert.Equal(new[] { "start-one", "start-two", "start-three" }, Data.AuditLogs.Where(l => l.Id >= one.Id).Select(l => l.Message));
        }

        [Fact]
        public async Task AuditLogSettingsAreReadOnceAndNothingIsSentWhileDisabled()
        {
            var enabledBefore = await ServiceAsync<IAuditLogService>();
            // Makes this instance read the settings while logging is still enabled; the test
            // expects it to keep sending after the server flag is turned off.
            await enabledBefore.IsAuditLogEnabledAsync();
            // Changes the shared server setting; the finally block restores it so later tests
            // still log.
            Data.AuditLogSettings.EnableLogging = false;
            try
            {
                // Started after the flag change, so this instance reads logging as disabled and
                // its adds return null without reaching the server.
                var disabled = await ServiceAsync<IAuditLogService>();

                Assert.NotNull(await enabledBefore.AddAsync(new AuditLog { Message = "start-cached" }));
                Assert.Null(await disabled.AddAsync(new AuditLog { Message = "start-never" }));
                Assert.Null(await disabled.AddLogsAsync(new List<AuditLog> { new() { Message = "start-never" } }));
                Assert.Contains(Data.AuditLogs, l => l.Message == "start-cached");
                Assert.DoesNotContain(Data.AuditLogs, l => l.Message == "start-never");
            }
            finally
            {
                Data.AuditLogSettings.EnableLogging = true;
            }
        }

        [Fact]
        public async Task EnterprisePropertiesAndDataTypesRunTheirLifeCycle()
        {
            var service = await ServiceAsync<IEnterprisePropertyServiceWithoutCache>();
            // The data type is saved twice with the same object, so the second call updates it in
            // place; later reads see Language, not Number.
            var dataType = await service.AddOrUpdateDataTypeAsync(new EnterprisePropertyDataType { IndexedType = PropertyIndexedType.Number });
            dataType.IndexedType = PropertyIndexedType.Language;
            await service.AddOrUpdateDataTypeAsync(dataType);

            // a uses the built-in Text type; b uses the new type, so b's type data can be checked
            // for Language.
            var a = await service.CreatePropertyAsync(new EnterprisePropertyDefinition { InternalName = "start-a", EnterprisePropertyDataTypeId = Types.Text.Id });
            var b = await service.CreatePropertyAsync(new EnterprisePropertyDefinition { InternalName = "start-b", EnterprisePropertyDataTypeId = dataType.Id });
            a.InternalName = "start-a2";
            await service.UpdatePropertyAsync(a);
            var withTypes = await service.GetAllAsync(includeTypeData: true);
            // Without includeTypeData the EnterprisePropertyDataType navigation stays null; with
            // it, the type is filled in.
            Assert.Null((await service.GetAllAsync()).Single(p => p.Id == b.Id).EnterprisePropertyDataType);
            Assert.Equal(PropertyIndexedType.Language, withTypes.Single(p => p.Id == b.Id).EnterprisePropertyDataType.IndexedType);
            Assert.Equal("start-a2", (await service.GetByIdAsync(a.Id)).InternalName);
            Assert.Equal(new[] { "start-a2", "start-b" }, (await service.GetByIdsAsync(new List<Guid> { a.Id, b.Id })).Select(p => p.InternalName).Order());
            Assert.Equal(PropertyIndexedType.Language, (await service.GetAllDataTypesAsync()).Single(t => t.Id == dataType.Id).IndexedType);

            await service.RemovePropertyAsync(a.Id);
            Assert.DoesNotContain(await service.GetAllAsync(), p => p.Id == a.Id);
            // After removal, a is listed when the argument is null and not listed when it is 0.
            Assert.Contains(await service.GetAllIncludeDeletedAsync(null), p => p.Id == a.Id);
            Assert.DoesNotContain(await service.GetAllIncludeDeletedAsync(0), p => p.Id == a.Id);
            Assert.Equal("start-a2", (await service.RestorePropertyAsync(a.Id)).InternalName);
            Assert.Contains(await service.GetAllAsync(), p => p.Id == a.Id);

            // Terminating goes further than removing: b disappears even from the include-deleted
            // list and only shows up in the property archive.
            await service.TerminatePropertyAsync(b.Id);
            Assert.DoesNotContain(await service.GetAllIncludeDeletedAsync(null), p => p.Id == b.Id);
            Assert.Contains(await service.GetAllPropertyArchive(), r => r.Definition.Id == b.Id);
        }

        [Fact]
        public async Task AQueueMessageKeepsItsProgress()
        {
            var queues = await ServiceAsync<IQueueService>();

            var created = await queues.CreateQueueMessageAsync(new QueueMessage { Message = "{\"start\":1}" });
            await queues.UpdateQueueMessageProgressAsync(created.Id, new QueueMessageProgress { Status = QueueMessageStatus.Processing });

            Assert.Equal("{\"start\":1}", (await queues.GetQueueMessageAsync(created.Id)).Message);
            Assert.Equal(QueueMessageStatus.Processing, (await queues.GetQueueMessageProgressAsync(created.Id)).Status);
            // Unknown ids give null here, while updating progress for an unknown id throws
            // KeyNotFoundException, as the refusal test checks.
            Assert.Null(await queues.GetQueueMessageAsync(Guid.NewGuid()));
            Assert.Null(await queues.GetQueueMessageProgressAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task TargetingPropertiesRunTheirLifeCycleAndGiveUsersTheirTerms()
        {
            // Built by hand instead of through ServiceAsync because the user token must be set on
            // the same scope before the targeting service is resolved.
            var provider = await fixture.StartAsync();
            var scope = provider.CreateScope().ServiceProvider;
            scope.GetRequiredService<ICalraraUserTokenProvider>().Token = new CalraraToken { TokenKey = "ada-token-key" };
            var service = scope.GetRequiredService<ITargetingPropertyServiceWithoutCache>();
            // The created property is cast back to the generic type to reach its Data.Terms for
            // the update.
            var created = (TargetingProperty<TargetingPropertyData>)await service.CreatePropertyAsync(new TargetingProperty<TargetingPropertyData> { Data = new() { Terms = { Term("start-sweden", "Country", "Sweden") } } });
            created.Data.Terms.Add(Term("start-sales", "Department", "Sales"));
            await service.UpdatePropertyAsync(created);

            // Results for the token's user; the new property's terms do not match that user, so
            // its result is empty.
            var mine = await service.GetUserTargetingPropertyResultAsync(null);
            // The same lookup for Bo: both new terms match, and they come back in the order they
            // were added.
            var bo = await service.GetUserTargetingPropertyResultWithStatusAsync(null, Bo);
            Assert.Equal(new[] { "Engineers" }, mine.Single(r => r.PropertyId == Departments).Terms);
            Assert.Equal(new[] { "Nordics", "Norway" }, mine.Single(r => r.PropertyId == Countries).Terms);
            Assert.Empty(mine.Single(r => r.PropertyId == created.Id).Terms);
            Assert.Equal(TargetingPropertyResultStatus.Resolved, bo.Status);
            Assert.Equal(new[] { "start-sweden", "start-sales" }, bo.Results.Single(r => r.PropertyId == created.Id).Terms);
            // An identity the server does not know gives UserNotFound instead of an exception.
            Assert.Equal(TargetingPropertyResultStatus.UserNotFound, (await service.GetUserTargetingPropertyResultWithStatusAsync(null, new UserIdentity(Guid.NewGuid()))).Status);
            await service.InvalidateUserTargetingPropertyResultCacheAsync(Ada);

            await service.RemovePropertyAsync(created.Id);
            // After removal, GetByIdAsync returns null; restoring brings the property back with
            // both of its terms.
            Assert.Null(await service.GetByIdAsync(created.Id));
            Assert.Equal(created.Id, (await service.RestorePropertyAsync(created.Id)).Id);
            Assert.Equal(2, ((TargetingProperty<TargetingPropertyData>)await service.GetByIdAsync(created.Id)).Data.Terms.Count);
            await service.TerminatePropertyAsync(created.Id);
            Assert.DoesNotContain(await service.GetAllAsync(), p => p.Id == created.Id);
            // Only the terminated property is gone; the server's own Departments property is still
            // listed.
            Assert.Contains(await service.GetAllAsync(), p => p.Id == Departments);
        }

        /// <summary>
        /// Builds a term whose filter requires the named property to equal the single given value.
        /// </summary>
        private static TargetingPropertyTerm Term(string name, string property, string value) =>
            new() { Name = name, Filter = new QueryFilter { PropertyName = property, Operator = FilterOperator.Equal, PropertyValues = new List<object> { value } } };

        [Fact]
        public async Task RefusedCallsEndAsEachServiceValidates()
        {
            // Both services come from a start with the accepted secret, so their refusals come
            // from server-side checks and not from authentication.
            var properties = await ServiceAsync<IEnterprisePropertyServiceWithoutCache>();
            var targeting = await ServiceAsync<ITargetingPropertyServiceWithoutCache>();

            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await (await ServiceAsync<IAuditLogService>("wrong")).GetSettingsAsync());
            // "Department" already exists on the server, so creation fails with a plain Exception
            // that carries the server's message.
            var duplicate = await Assert.ThrowsAsync<Exception>(async () => await properties.CreatePropertyAsync(new EnterprisePropertyDefinition { InternalName = "Department" }));
            Assert.Contains("A property named Department exists", duplicate.Message);
            await Assert.ThrowsAsync<KeyNotFoundException>(() => properties.RemovePropertyAsync(Guid.NewGuid()));
            await Assert.ThrowsAsync<KeyNotFoundException>(async () => await (await ServiceAsync<IQueueService>()).UpdateQueueMessageProgressAsync(Guid.NewGuid(), new QueueMessageProgress()));
            await Assert.ThrowsAsync<KeyNotFoundException>(async () => await targeting.RestorePropertyAsync(Guid.NewGuid()));
            // No user token was set on this scope, so a per-user lookup is refused as
            // unauthorized.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await targeting.GetUserTargetingPropertyResultAsync(null));
        }
    }
}
