/*
 * Tests two things: how dynamic group rules and rule sets evaluate against a resolved user's
 * properties, and how IdentityServiceBase resolves identities cache first. CountingIdentityService
 * records each batch that reaches ResolveIdentitiesInternalAsync and resolves users only, which
 * shows which identities missed the cache.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Identities;
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Tests.Caching;
using Xunit;

namespace Calrara.Fx.Tests.Identities
{
    public class IdentityRulesTests
    {
        /// <summary>
        /// Builds a rule on one property from the given operator and values.
        /// </summary>
        private static DynamicGroupRule Rule(string name, FilterOperator op, params string[] values) => new() { PropertyName = name, Operator = op, Values = values.ToList() };

        [Fact]
        public void ARuleSetJoinsItsRulesWithAndOrOr()
        {
            var identity = new ResolvedUserIdentity { Properties = new EnterprisePropertyDictionary { ["Country"] = "Norway", ["Department"] = "Sales" } };
            var norway = Rule("Country", FilterOperator.Equal, "NORWAY");
            var notSales = Rule("Department", FilterOperator.NotEqual, "sales");

            // With no LogicalOperator set the rules are joined with And, so the failing NotEqual
            // makes this false; the Equal rule itself matches "NORWAY" to "Norway" regardless of
            // case.
            Assert.False(new DynamicGroupRuleSet { Rules = { norway, notSales } }.Evaluate(identity));
            Assert.True(new DynamicGroupRuleSet { LogicalOperator = FilterLogicalOperator.Or, Rules = { notSales, norway } }.Evaluate(identity));
            // An empty rule set evaluates to false.
            Assert.False(new DynamicGroupRuleSet().Evaluate(identity));
            // Like matches when any value is part of the property value: "ale" is found in
            // "Sales".
            Assert.True(Rule("Department", FilterOperator.Like, "x", "ale").Evaluate(identity));
            // A property the identity lacks still satisfies In when one of the values is the empty
            // string.
            Assert.True(Rule("Missing", FilterOperator.In, "a", "").Evaluate(identity));
            Assert.Throws<NotSupportedException>(() => Rule("Country", FilterOperator.GreaterThan, "A").Evaluate(identity));
        }

        private class CountingIdentityService : IdentityServiceBase
        {
            /// <summary>
            /// Passes null as the second base constructor argument.
            /// </summary>
            public CountingIdentityService() : base(new IdentityCacheHandler(new CalraraMemoryCache(Make.MemoryCache())), null)
            {
            }

            public List<Identity[]> Calls { get; } = new();

            /// <summary>Knows the users only.</summary>
            protected override Task<IDictionary<Identity, IResolvedIdentity>> ResolveIdentitiesInternalAsync(IEnumerable<Identity> identities)
            {
                Calls.Add(identities.ToArray());
                return Task.FromResult<IDictionary<Identity, IResolvedIdentity>>(identities.Where(i => i.IsUser()).ToDictionary(i => i, i => (IResolvedIdentity)new ResolvedUserIdentity { Identity = i }));
            }

            public override Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames) => throw new NotSupportedException();
        }

        [Fact]
        public async Task OnlyIdentitiesMissingFromTheCacheAreResolvedInOneBatch()
        {
            var service = new CountingIdentityService();
            var ada = new UserIdentity(Guid.NewGuid());
            var bo = new UserIdentity(Guid.NewGuid());
            var group = new GroupIdentity(Guid.NewGuid());

            // ada appears twice but is sent once; the group is not resolved, so it is not cached
            // either.
            await service.ResolveIdentitiesAsync(new Identity[] { ada, group, ada });
            var second = await service.ResolveIdentitiesAsync(new Identity[] { ada, bo, group });

            // Only bo and the group reach the second batch, because ada is cached; the group is
            // asked for again since it never resolved.
            Assert.Equal(new[] { new Identity[] { ada, group }, new Identity[] { bo, group } }, service.Calls);
            // The result holds only resolved identities, so the group is missing.
            Assert.Equal(new Identity[] { ada, bo }, second.Keys);
            Assert.Null(await service.ResolveAnonymousIdentityAsync(new AnonymousIdentity(Guid.NewGuid())));
            Assert.Equal(ada, (await service.ResolveUserIdentityAsync(ada)).Identity);
            // Between them, the two single lookups add only one batch.
            Assert.Equal(3, service.Calls.Count);
        }
    }
}
