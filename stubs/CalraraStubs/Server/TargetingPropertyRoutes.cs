// Stand-in routes of the platform's targeting properties (api/targetingproperties). A user's
// results are worked out on each call from the user's properties in standin-data.json and each
// term's filter, checked against the active enterprise properties; none are kept.
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.TargetingProperties;
using Calrara.Fx.Utilities;
using Properties = CalraraStubs.Server.StoredProperties<Calrara.Fx.Models.TargetingProperties.TargetingProperty<Calrara.Fx.Models.TargetingProperties.TargetingPropertyData>>;

namespace CalraraStubs.Server;

public static class TargetingPropertyRoutes
{
    private const string Route = "api/targetingproperties";

    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<ServiceData>();
        var users = app.Services.GetRequiredService<StandInData>().Users;
        var properties = data.TargetingProperties;
        // For each active property, the terms whose filter the user's properties match.
        List<TargetingPropertyResult> ResultsOf(StandInUser user)
        {
            var values = new EnterprisePropertyDictionary();
            foreach (var (name, value) in user.Properties)
                values[name] = value;
            var definitions = data.EnterpriseProperties.Active.ToList();
            return properties.Active.Select(p => new TargetingPropertyResult
            {
                PropertyId = p.Id,
                Terms = p.Data.Terms.Where(t => new QueryFilterValidator(t.Filter).Validate(values, definitions)).Select(t => t.Name).ToList()
            }).ToList();
        }

        app.MapGet(Route, () => StandInServer.Ok(properties.Active.ToList()));

        app.MapGet($"{Route}/{{id:guid}}", (Guid id) => StandInServer.Ok(properties.Get(id)));

        app.MapPost(Route, async (HttpRequest request) =>
        {
            var property = await StandInServer.BodyAsync<TargetingProperty<TargetingPropertyData>>(request);
            if (property.Id == Guid.Empty)
                property.Id = Guid.NewGuid();
            return StandInServer.Ok(properties.Put(property));
        });

        app.MapPut(Route, async (HttpRequest request) =>
        {
            var property = await StandInServer.BodyAsync<TargetingProperty<TargetingPropertyData>>(request);
            return Properties.OkOrNotFound(properties.Update(property), property.Id);
        });

        app.MapDelete($"{Route}/{{id:guid}}", (Guid id) => Properties.OkOrNotFound(properties.Remove(id), id, withData: false));

        app.MapPost($"{Route}/terminate", (Guid id) => Properties.OkOrNotFound(properties.Terminate(id), id, withData: false));

        app.MapPost($"{Route}/restore", (Guid id) => Properties.OkOrNotFound(properties.Restore(id), id));

        // The current user's results; a call without a user is refused.
        app.MapPost($"{Route}/result", (HttpContext context) =>
        {
            var user = users.FirstOrDefault(u => u.Id == StandInServer.CurrentUser(context)?.Id);
            return user == null ? Results.Unauthorized() : StandInServer.Ok(ResultsOf(user));
        });

        app.MapPost($"{Route}/resultWithStatus", async (HttpRequest request) =>
        {
            var identity = await StandInServer.BodyAsync<Identity>(request);
            var user = users.FirstOrDefault(u => identity is UserIdentity && u.Id == identity.Id);
            return StandInServer.Ok(user == null
                ? new TargetingPropertyResultWithStatus { Status = TargetingPropertyResultStatus.UserNotFound }
                : new TargetingPropertyResultWithStatus { Status = TargetingPropertyResultStatus.Resolved, Results = ResultsOf(user) });
        });

        // Results are not kept, so there is nothing to drop.
        app.MapDelete($"{Route}/result", (string userIdentityUid) => StandInServer.Ok());
    }
}
