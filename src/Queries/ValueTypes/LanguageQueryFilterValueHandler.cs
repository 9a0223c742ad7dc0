using Calrara.Fx.Models.Extensions;
using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores language values as the culture name of their language tag, e.g. "en-US"; text is read
/// as a culture name or a tag name.
/// </summary>
public class LanguageQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public LanguageQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => (value as LanguageTag? ?? value.ToString().AsLanguageTag())?.GetEnumMemberValue()
        ?? throw new FormatException($"'{value}' is not a language");
}
