// Stand-in routes of the platform's enterprise properties (api/enterpriseproperties), their data
// types and the archive of terminated properties.
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.PropertyArchives;
using Calrara.Fx.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Properties = CalraraStubs.Server.StoredProperties<Calrara.Fx.Models.EnterpriseProperties.EnterprisePropertyDefinition>;

namespace CalraraStubs.Server;

public static class EnterprisePropertyRoutes
{
    private const string Route = "api/enterpriseproperties";

    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<ServiceData>();
        var properties = data.EnterpriseProperties;
        // A copy that carries its data type, so the stored property stays as it was sent.
        EnterprisePropertyDefinition WithType(EnterprisePropertyDefinition property)
        {
            var copy = JsonConvert.DeserializeObject<EnterprisePropertyDefinition>(JsonConvert.SerializeObject(property));
            copy.EnterprisePropertyDataType = data.DataTypes.GetValueOrDefault(property.EnterprisePropertyDataTypeId);
            return copy;
        }

        app.MapGet(Route, (bool? includeTypeData) =>
            StandInServer.Ok(properties.Active.Select(p => includeTypeData == true ? WithType(p) : p).ToList()));

        // Active ones and the removed, those removed in the last deletedDayLitmit days when given
        // (the client sends it empty when not).
        app.MapGet($"{Route}/includedeleted", (string deletedDayLitmit) =>
        {
            var since = int.TryParse(deletedDayLitmit, out var days) ? DateTime.UtcNow.AddDays(-days) : (DateTime?)null;
            return StandInServer.Ok(properties.Active.Concat(properties.RemovedSince(since)).ToList());
        });

        app.MapGet($"{Route}/{{id:guid}}", (Guid id) => StandInServer.Ok(properties.Get(id)));

        // A JSON array of ids asks for those properties; an object is a property to create.
        app.MapPost(Route, async (HttpRequest request) =>
        {
            var body = await StandInServer.BodyAsync<JToken>(request);
            if (body is JArray ids)
                return StandInServer.Ok(ids.ToObject<List<Guid>>().Select(properties.Get).Where(p => p != null).ToList());

            var property = body.ToObject<EnterprisePropertyDefinition>();
            if (properties.Active.Any(p => p.InternalName == property.InternalName))
                return StandInServer.Json(new ApiResponse { Success = false, ResponseCode = ApiResponseCodes.ServerError, ErrorMessage = $"A property named {property.InternalName} exists" });
            if (property.Id == Guid.Empty)
                property.Id = Guid.NewGuid();
            return StandInServer.Ok(properties.Put(property));
        });

        app.MapPut(Route, async (HttpRequest request) =>
        {
            var property = await StandInServer.BodyAsync<EnterprisePropertyDefinition>(request);
            return Properties.OkOrNotFound(properties.Update(property), property.Id);
        });

        app.MapDelete($"{Route}/{{id:guid}}", (Guid id) => Properties.OkOrNotFound(properties.Remove(id), id, withData: false));

        app.MapPost($"{Route}/terminate", (Guid id) =>
        {
            var property = properties.Terminate(id);
            if (property != null)
                data.PropertyArchives.Enqueue(new PropertyArchive { Definition = property });
            return Properties.OkOrNotFound(property, id, withData: false);
        });

        app.MapPost($"{Route}/restore", (Guid id) => Properties.OkOrNotFound(properties.Restore(id), id));

        app.MapGet($"{Route}/propertyarchives", () => StandInServer.Ok(data.PropertyArchives.ToList()));

        app.MapGet($"{Route}/datatypes", () => StandInServer.Ok(data.DataTypes.Values.ToList()));

        // Adds the data type, or replaces the one with its id.
        app.MapPost($"{Route}/datatypes", async (HttpRequest request) =>
        {
            var dataType = await StandInServer.BodyAsync<EnterprisePropertyDataType>(request);
            if (dataType.Id == Guid.Empty)
                dataType.Id = Guid.NewGuid();
            return StandInServer.Ok(data.DataTypes[dataType.Id] = dataType);
        });
    }
}
