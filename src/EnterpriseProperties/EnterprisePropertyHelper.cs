namespace Calrara.Fx.EnterpriseProperties;

/// <summary>
/// Names of enterprise properties in queries.
/// </summary>
public static class EnterprisePropertyHelper
{
    private const string ComputedColumnPrefix = "ep_";

    /// <summary>
    /// Whether the name is one of the special property names (exact match).
    /// </summary>
    public static bool IsSpecialPropertyName(string propertyName, IList<string> specialPropertyNames)
    {
        return specialPropertyNames.Contains(propertyName);
    }

    /// <summary>
    /// The column a property is filtered on: the mapped column when the name is mapped, the name
    /// itself when it is special, otherwise "ep_" followed by the name ("Department" gives
    /// "ep_Department").
    /// </summary>
    public static string GetDefaultComputedColumnName(string propertyName, IList<string> specialPropertyNames, Dictionary<string, string> propertiesMappings)
    {
        if (propertiesMappings.TryGetValue(propertyName, out var columnName))
            return columnName;

        if (IsSpecialPropertyName(propertyName, specialPropertyNames))
            return propertyName;

        return ComputedColumnPrefix + propertyName;
    }
}
