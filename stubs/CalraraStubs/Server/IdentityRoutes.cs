// Stand-in routes of the platform's identities (api/identity), over the users of standin-data.json
// and the directory of standin-identities.json, in memory. Users, groups, dynamic groups and
// anonymous identities resolve with their properties (a user's are those of the seed, with its
// name and e-mail); queries filter those properties with the library's QueryFilterValidator.
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Properties.Definitions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Utilities;
using static Calrara.Fx.Models.SharedConstants.IdentityProperties;
using DataTypes = Calrara.Fx.Constants.EnterprisePropertyDataTypes;

namespace CalraraStubs.Server;

public static class IdentityRoutes
{
    public static void Map(WebApplication app)
    {
        var directory = new IdentityDirectory(app.Services.GetRequiredService<StandInData>(), app.Services.GetRequiredService<StandInIdentities>());
        const string Route = "api/identity/";

        app.MapGet(Route + "getusergroups", (string userIdentityUid, bool? includeTransitiveGroups) =>
            directory.User(userIdentityUid) is { } user ? StandInServer.Ok(directory.GroupsOf(user.Identity, includeTransitiveGroups == true)) : directory.UnknownUser(userIdentityUid));

        // Membership is transitive: a member of a nested group is a member of the outer group.
        app.MapPost(Route + "checkusermemberofgroups", async (string userIdentityUid, HttpRequest request) =>
        {
            var groups = await StandInServer.BodyAsync<List<GroupIdentity>>(request);
            if (directory.User(userIdentityUid) is not { } user)
                return directory.UnknownUser(userIdentityUid);
            var memberOf = directory.GroupsOf(user.Identity, true);
            return StandInServer.Ok(groups.Distinct().ToDictionary(g => g, memberOf.Contains));
        });

        // The owner check: does the current user own the group.
        app.MapGet(Route + "checkcurrentuserisgroupowner", (string groupUid, HttpContext context) =>
            StandInServer.Ok(directory.Group(Identity.Parse(groupUid))?.Owners.Contains(StandInServer.CurrentUser(context)?.Id ?? Guid.Empty) == true));

        app.MapGet(Route + "getuserdynamicgroups", (string userIdentityUid) =>
            directory.User(userIdentityUid) is { } user ? StandInServer.Ok(directory.DynamicGroupsOf(user)) : directory.UnknownUser(userIdentityUid));

        app.MapGet(Route + "getanonymousdynamicgroups", (string anonymousIdentityUid) =>
            directory.Resolve(Identity.Parse(anonymousIdentityUid)) is ResolvedAnonymousIdentity anonymous
                ? StandInServer.Ok(directory.DynamicGroupsOf(anonymous))
                : Error($"No anonymous identity {anonymousIdentityUid}"));

        // Null for a dynamic group that isn't known.
        app.MapPost(Route + "getdynamicgroupruleset", async (HttpRequest request) =>
            StandInServer.Ok((await StandInServer.BodyAsync<List<DynamicGroupIdentity>>(request)).Distinct()
                .ToDictionary(d => d, d => directory.Seed.DynamicGroups.FirstOrDefault(x => x.Id == d.Id)?.RuleSet)));

        app.MapPost(Route + "getgroupsmembers", async (HttpRequest request) =>
            StandInServer.Ok(directory.KnownGroups(await StandInServer.BodyAsync<List<GroupIdentity>>(request))
                .ToDictionary(g => g.Identity, g => new GroupMembers(g.Group.Members.OfType<AuthenticatableIdentity>().ToList(), g.Group.Members.OfType<GroupIdentity>().ToList()))));

        app.MapPost(Route + "getgroupsusers", async (bool? includeTransitiveUsers, HttpRequest request) =>
            StandInServer.Ok(directory.KnownGroups(await StandInServer.BodyAsync<List<GroupIdentity>>(request))
                .ToDictionary(g => g.Identity, g => directory.UsersOf(g.Group, includeTransitiveUsers ?? true))));

        app.MapPost(Route + "getidentitywitholdidentifiers", async (HttpRequest request) =>
            StandInServer.Ok(Lookup(await StandInServer.BodyAsync<List<string>>(request), name =>
                directory.Seed.Users.Where(u => u.OldIdentifiers.Contains(name, StringComparer.OrdinalIgnoreCase)).Select(u => (Identity)new UserIdentity(u.Id)))));

        app.MapPost(Route + "getidentitieswithprovideridentities", async (Guid providerId, HttpRequest request) =>
            StandInServer.Ok(Lookup(await StandInServer.BodyAsync<List<string>>(request), providerIdentity =>
                directory.Seed.Users.Where(u => u.ProviderId == providerId && u.ProviderIdentity == providerIdentity).Select(u => (Identity)new UserIdentity(u.Id))
                    .Concat(directory.Seed.Groups.Where(g => g.ProviderId == providerId && g.ProviderIdentity == providerIdentity).Select(g => new GroupIdentity(g.Id))))));

        app.MapPost(Route + "getidentitieswithuniquenames", async (Guid providerId, HttpRequest request) =>
            StandInServer.Ok(Lookup(await StandInServer.BodyAsync<List<string>>(request), uniqueName =>
                directory.Seed.Users.Where(u => u.ProviderId == providerId && string.Equals(u.UniqueName, uniqueName, StringComparison.OrdinalIgnoreCase)).Select(u => (Identity)new UserIdentity(u.Id)))));

        app.MapPost(Route + "query", async (HttpRequest request) =>
            Query(await StandInServer.BodyAsync<IdentityQuery>(request), directory.All()));

        app.MapPost(Route + "queryusers", async (HttpRequest request) =>
            Query(await StandInServer.BodyAsync<UserIdentityQuery>(request), directory.Data.Users.Select(directory.Resolve)));

        // Unknown identities are left out.
        app.MapPost(Route + "resolveidentities", async (HttpRequest request) =>
        {
            var resolved = (await StandInServer.BodyAsync<List<Identity>>(request)).Distinct().Select(directory.Resolve).Where(r => r != null);
            return StandInServer.Ok(resolved.ToDictionary(r => r.Identity));
        });

        app.MapPost(Route + "resolveuseridentities", async (HttpRequest request) =>
            StandInServer.Ok(Lookup(await StandInServer.BodyAsync<List<string>>(request), username =>
                directory.Seed.Users.Where(u => string.Equals(u.UniqueName, username, StringComparison.OrdinalIgnoreCase))
                    .SelectMany(u => directory.Data.Users.Where(d => d.Id == u.Id)).Select(directory.Resolve))));

        app.MapPost(Route + "resolveuseridentitiesbyemails", async (HttpRequest request) =>
            StandInServer.Ok(Lookup(await StandInServer.BodyAsync<List<string>>(request), email =>
                directory.Data.Users.Where(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)).Select(directory.Resolve))));

        app.MapGet(Route + "getanonymousidentities", () =>
            StandInServer.Ok(directory.Seed.AnonymousIdentities.Select(a => new AnonymousIdentity(a.Id)).ToList()));

        // The current user's UI language is one of the user's properties.
        app.MapPost(Route + "uilanguage", async (HttpContext context) =>
        {
            var uiLanguage = await StandInServer.BodyAsync<LanguageTagPropertyValue>(context.Request);
            return directory.ChangeCurrentUser(context, properties => properties[UiLanguage] = uiLanguage.Value.ToString());
        });

        app.MapDelete(Route + "uilanguage", (HttpContext context) => directory.ChangeCurrentUser(context, properties => properties.Remove(UiLanguage)));
    }

    private const string UiLanguage = "UiLanguage";

    private static IResult Error(string message) => StandInServer.Json(ApiUtils.CreateErrorResponse(message, ApiResponseCodes.ServerError));

    /// <summary>What each distinct key finds first, leaving out the keys that find nothing.</summary>
    private static Dictionary<string, T> Lookup<T>(IEnumerable<string> keys, Func<string, IEnumerable<T>> find) =>
        keys.Distinct().Select(key => (key, found: find(key).FirstOrDefault())).Where(x => x.found != null).ToDictionary(x => x.key, x => x.found);

    /// <summary>
    /// Filters the identities' properties (every property as text), orders them and takes the page.
    /// </summary>
    private static IResult Query(ItemQuery query, IEnumerable<IResolvedIdentity> identities)
    {
        var all = identities.ToList();
        var definitions = all.SelectMany(i => i.Properties.Keys).Distinct()
            .Select(name => new EnterprisePropertyDefinition { InternalName = name, EnterprisePropertyDataTypeId = DataTypes.Text.Id, EnterprisePropertyDataType = DataTypes.Text }).ToList();
        List<IResolvedIdentity> found;
        try
        {
            found = all.Where(i => query.Filters == null || new QueryFilterValidator(query.Filters).Validate(i.Properties, definitions)).ToList();
        }
        catch (Exception e)
        {
            // The validator's message for a property that no identity has, or values it can't read.
            return Error(e.Message);
        }

        IOrderedEnumerable<IResolvedIdentity> ordered = null;
        foreach (var order in query.OrderBy)
        {
            Func<IResolvedIdentity, string> key = i => i.Properties.GetText(order.PropertyName);
            ordered = ordered == null
                ? order.Descending ? found.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : found.OrderBy(key, StringComparer.OrdinalIgnoreCase)
                : order.Descending ? ordered.ThenByDescending(key, StringComparer.OrdinalIgnoreCase) : ordered.ThenBy(key, StringComparer.OrdinalIgnoreCase);
        }
        var page = (ordered ?? (IEnumerable<IResolvedIdentity>)found).Skip(query.Skip ?? 0).Take(query.ItemLimit ?? int.MaxValue).ToList();
        return StandInServer.Ok(new ItemQueryResult<IResolvedIdentity> { Items = page, Total = query.IncludeTotal ? found.Count : null });
    }

    /// <summary>The users of standin-data.json and the seed's directory, resolved on each call.</summary>
    private class IdentityDirectory
    {
        public IdentityDirectory(StandInData data, StandInIdentities seed)
        {
            Data = data;
            Seed = seed;
        }

        public StandInData Data { get; }
        public StandInIdentities Seed { get; }

        public IEnumerable<IResolvedIdentity> All() =>
            Data.Users.Select(Resolve).Concat<IResolvedIdentity>(Seed.Groups.Select(Resolve)).Concat(Seed.DynamicGroups.Select(Resolve)).Concat(Seed.AnonymousIdentities.Select(Resolve));

        public IResolvedIdentity Resolve(Identity identity) => All().FirstOrDefault(r => r.Identity == identity);

        /// <summary>The user with that uid, or null.</summary>
        public ResolvedUserIdentity User(string userIdentityUid) => Resolve(Identity.Parse(userIdentityUid)) as ResolvedUserIdentity;

        public IResult UnknownUser(string userIdentityUid) => Error($"No user {userIdentityUid}");

        public StandInGroup Group(Identity group) => Seed.Groups.FirstOrDefault(g => new GroupIdentity(g.Id) == group);

        public IEnumerable<(GroupIdentity Identity, StandInGroup Group)> KnownGroups(IEnumerable<GroupIdentity> groups) =>
            groups.Distinct().Select(g => (g, Group(g))).Where(x => x.Item2 != null);

        /// <summary>The groups the member is directly in, and with transitive, the groups those are in.</summary>
        public List<GroupIdentity> GroupsOf(Identity member, bool transitive)
        {
            var result = new List<GroupIdentity>();
            var next = new Queue<Identity>(new[] { member });
            while (next.TryDequeue(out var current))
                foreach (var group in Seed.Groups.Where(g => g.Members.Contains(current)).Select(g => new GroupIdentity(g.Id)).Where(g => !result.Contains(g)))
                {
                    result.Add(group);
                    if (transitive)
                        next.Enqueue(group);
                }
            return result;
        }

        /// <summary>The group's users, and with transitive, those of its nested groups.</summary>
        public List<UserIdentity> UsersOf(StandInGroup group, bool transitive)
        {
            var nested = transitive ? Seed.Groups.Where(g => GroupsOf(new GroupIdentity(g.Id), true).Contains(new GroupIdentity(group.Id))) : Enumerable.Empty<StandInGroup>();
            return nested.Prepend(group).SelectMany(g => g.Members.OfType<UserIdentity>()).Distinct().ToList();
        }

        public List<DynamicGroupIdentity> DynamicGroupsOf(IResolvedIdentity identity) =>
            Seed.DynamicGroups.Where(d => d.RuleSet.Evaluate(identity)).Select(d => new DynamicGroupIdentity(d.Id)).ToList();

        /// <summary>Changes the current user's properties and answers the user as changed; an error without a current user.</summary>
        public IResult ChangeCurrentUser(HttpContext context, Action<Dictionary<string, object>> change)
        {
            var user = Data.Users.FirstOrDefault(u => u.Id == StandInServer.CurrentUser(context)?.Id);
            if (user == null)
                return Error("The request has no current user");
            change(user.Properties);
            return StandInServer.Ok(Resolve(user));
        }

        public ResolvedUserIdentity Resolve(StandInUser user)
        {
            var known = Seed.Users.FirstOrDefault(u => u.Id == user.Id) ?? new StandInIdentityUser();
            return new ResolvedUserIdentity
            {
                Identity = new UserIdentity(user.Id),
                ProviderId = known.ProviderId,
                ProviderIdentity = known.ProviderIdentity,
                ProviderData = known.ProviderId == BuiltInIdentityProviderIds.DefaultAd ? new AdUserProviderData { IsExternal = known.IsExternal } : null,
                Properties = Properties(user.Properties, ("DisplayName", user.Name), ("Email", user.Email))
            };
        }

        private ResolvedGroupIdentity Resolve(StandInGroup group) => new()
        {
            Identity = new GroupIdentity(group.Id),
            ProviderId = group.ProviderId,
            GroupTypeId = group.GroupTypeId,
            ProviderIdentity = group.ProviderIdentity,
            Properties = Properties(null, ("DisplayName", group.Name)),
            PropertyValues = group.Mail == null ? new() : new() { new PropertyBindingValue
            {
                PropertyBindingId = BuiltInProperties.GroupIdentityProperties.Email.BindingId,
                Value = new EmailPropertyValue { Value = new EmailValue { Email = group.Mail } }
            } }
        };

        private ResolvedGroupIdentity Resolve(StandInDynamicGroup group) => new()
        {
            Identity = new DynamicGroupIdentity(group.Id),
            Type = IdentityTypes.DynamicGroup,
            Properties = Properties(null, ("DisplayName", group.Name))
        };

        private ResolvedAnonymousIdentity Resolve(StandInAnonymousIdentity anonymous) => new()
        {
            Identity = new AnonymousIdentity(anonymous.Id),
            Properties = Properties(anonymous.Properties, ("DisplayName", anonymous.Name))
        };

        private static EnterprisePropertyDictionary Properties(Dictionary<string, object> properties, params (string Name, object Value)[] more)
        {
            var result = new EnterprisePropertyDictionary();
            foreach (var (name, value) in (properties ?? new()).Select(p => (p.Key, p.Value)).Concat(more))
                result[name] = value;
            return result;
        }
    }
}
