/*
 * Turns property names into filter metadata and picks the value handler for each condition.
 * GetPropertyInfo computes the column name from the special names and mappings and, for ordinary
 * names only, looks up the enterprise property definition. GetFilterValueHandler then chooses a
 * handler from that definition's indexed type, falling back to the base handler when there is no
 * definition or raw querying was requested. The protected members are virtual, so subclasses can
 * change the lookup, the column naming or the handler choice.
 */
using System.Collections.Generic;
using System.Linq;
using Calrara.Fx.EnterpriseProperties;
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries.Models;
using Calrara.Fx.Queries.ValueTypes;

namespace Calrara.Fx.Queries;

/// <summary>
/// Query filter resolver
/// </summary>
public class QueryFilterResolver : IQueryFilterResolver
{
    /// <summary>
    /// Matched by exact InternalName and only consulted for names that are neither special nor
    /// mapped.
    /// </summary>
    protected IList<EnterprisePropertyDefinition> EnterprisePropertyDefinitions { get; }
    protected IList<string> SpecialPropertyNames { get; }
    protected Dictionary<string, string> PropertiesMappings { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryFilterResolver"/> class.
    /// </summary>
    /// <param name="enterprisePropertyDefinitions">Enterprise property definitions</param>
    /// <param name="specialPropertyNames">Special property names</param>
    /// <param name="propertiesMappings">Properties mappings</param>
    public QueryFilterResolver(IList<EnterprisePropertyDefinition> enterprisePropertyDefinitions, IList<string> specialPropertyNames, Dictionary<string, string> propertiesMappings = null)
    {
        EnterprisePropertyDefinitions = enterprisePropertyDefinitions;
        SpecialPropertyNames = specialPropertyNames;
        // A null mapping argument becomes an empty dictionary, so later ContainsKey calls need no
        // null check.
        PropertiesMappings = propertiesMappings ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryFilterResolver"/> class.
    /// </summary>
    /// <param name="enterprisePropertyDefinitions">Enterprise property definitions</param>
    /// <param name="propertiesMappings">Properties mappings</param>
    public QueryFilterResolver(IList<EnterprisePropertyDefinition> enterprisePropertyDefinitions, Dictionary<string, string> propertiesMappings = null)
    {
        EnterprisePropertyDefinitions = enterprisePropertyDefinitions;
        // This overload has no special names, so every name that is not mapped is looked up among
        // the definitions.
        SpecialPropertyNames = new List<string>();
        PropertiesMappings = propertiesMappings ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// Gets the property info
    /// </summary>
    /// <param name="propertyName">Proerty name</param>
    /// <returns>Query property info</returns>
    public virtual QueryPropertyInfo GetPropertyInfo(string propertyName)
    {
        QueryPropertyInfo queryPropertyInfo = new()
        {
            InternalName = propertyName,
            FilterColumnName = GetFilterColumnName(propertyName),
        };

        // Special and mapped names skip the definition lookup, leaving EnterpriseProperty
        // unassigned here, and GetFilterValueHandler then treats them as base-query properties.
        // For example, a name present in PropertiesMappings never reaches GetEnterpriseProperty,
        // even if a definition with that name exists.
        if (!EnterprisePropertyHelper.IsSpecialPropertyName(propertyName, SpecialPropertyNames) && !PropertiesMappings.ContainsKey(propertyName))
        {
            queryPropertyInfo.EnterpriseProperty = GetEnterpriseProperty(propertyName);
        }

        return queryPropertyInfo;
    }

    /// <summary>
    /// Gets the filter value handler
    /// </summary>
    /// <param name="propertyInfo">Property info</param>
    /// <param name="queryFilter">Query filter</param>
    /// <returns>Query filter value handler</returns>
    public virtual IQueryFilterValueHandler GetFilterValueHandler(QueryPropertyInfo propertyInfo, QueryFilter queryFilter)
    {
        // UseBaseQuery is set by RawQuery on the value builder; a missing definition, whether for
        // a special, mapped or unknown name, also lands here.
        if (propertyInfo.UseBaseQuery || propertyInfo.EnterpriseProperty == null)
        {
            return new BaseQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
        }

        // Text and MultilingualText share one handler, as do single- and multi-value taxonomy; any
        // other indexed type falls to the base handler.
        switch (propertyInfo.EnterpriseProperty.EnterprisePropertyDataType.IndexedType)
        {
            case PropertyIndexedType.Text:
            case PropertyIndexedType.MultilingualText:
                return new TextQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.Number:
                return new NumberQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.DateTime:
                return new DateTimeQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.YesNo:
                return new BooleanQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.Person:
                return new PersonQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.Language:
                return new LanguageQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            case PropertyIndexedType.TaxonomySingleValue:
            case PropertyIndexedType.TaxonomyMultipleValue:
                return new TaxonomyQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
            default:
                return new BaseQueryFilterValueHandler(propertyInfo.InternalName, queryFilter, this.SpecialPropertyNames);
        }
    }

    /// <summary>
    /// Gets the enterprise property by property name
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <returns>Enterprise property definition</returns>
    protected virtual EnterprisePropertyDefinition GetEnterpriseProperty(string propertyName)
    {
        // Uses an ordinal, case-sensitive comparison; the first match wins when names repeat, and
        // null is returned when none matches.
        return EnterprisePropertyDefinitions.FirstOrDefault(p => p.InternalName == propertyName);
    }

    /// <summary>
    /// The column name comes from the helper, using the special names and mappings, and is computed
    /// for every name, including names without a definition.
    /// </summary>
    protected virtual string GetFilterColumnName(string propertyName)
    {
        return EnterprisePropertyHelper.GetDefaultComputedColumnName(propertyName, SpecialPropertyNames, PropertiesMappings);
    }
}
