using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores person values as identity uids; text is read as a uid.
/// </summary>
public class PersonQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public PersonQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => (string)(value as Identity ?? Identity.Parse(value.ToString()));
}
