/*
 * Decides whether an item's property values satisfy a tree of filter conditions. The constructors
 * turn a QueryFilter and its nested Filters into a matching tree of validators. Validate then
 * walks that tree and evaluates each node's own condition right away to the literal true or false.
 * It joins those literals with AND/OR and parentheses into one text expression, which
 * DataTable.Compute evaluates. Each comparison is chosen by the data type of the property
 * definition found by internal name, and unknown properties, unsupported types or operators and
 * unparseable values throw instead of yielding false.
 */
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Queries;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Calrara.Fx.Utilities
{
    public class QueryFilterValidator
    {
        /// <summary>
        /// Marker property names that make a node contribute the literal true or false instead of
        /// looking up a property; only the list constructor sets them, to seed the expression.
        /// </summary>
        private const string AlwaysTrue = "$$$_AlwaysTrue_$$$";
        private const string AlwaysFalse = "$$$_AlwaysFalse_$$$";

        /// <summary>
        /// Child conditions; each is appended after this node's own condition and joined by the
        /// child's own LogicalOperator.
        /// </summary>
        public List<QueryFilterValidator> Validators { get; set; } = new List<QueryFilterValidator>();
        /// <summary>
        /// Joins this node to whatever precedes it in its parent's expression; it is never read for
        /// the root node.
        /// </summary>
        public FilterLogicalOperator LogicalOperator { get; set; }
        public FilterOperator Operator { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// Single-value operators use only the first element, while Contains passes if any element
        /// matches; Init replaces this with the filter's own list instance.
        /// </summary>
        public IList<object> FieldValues { get; set; } = new List<object>();


        public QueryFilterValidator(QueryFilter queryFilter)
        {
            Init(queryFilter);
        }

        /// <summary>
        /// Wraps several filters under one root whose own condition is the identity value for the
        /// chosen operator, true for And and false for Or, so "true AND a AND b" reduces to "a AND
        /// b". Each filter is still joined by its own LogicalOperator, not by
        /// wrapperLogicalOperator.
        /// </summary>
        public QueryFilterValidator(List<QueryFilter> queryFilters, FilterLogicalOperator wrapperLogicalOperator)
        {
            var wrapperQueryFilter = new QueryFilter
            {
                Filters = queryFilters,
            };

            if (wrapperLogicalOperator == FilterLogicalOperator.And)
            {
                wrapperQueryFilter.PropertyName = AlwaysTrue;
            }
            else
            {
                wrapperQueryFilter.PropertyName = AlwaysFalse;
            }

            Init(wrapperQueryFilter);
        }

        /// <summary>
        /// Copies the filter's fields and recursively builds one child validator per nested filter,
        /// so the whole tree exists after construction; a null Filters list leaves no children.
        /// </summary>
        private void Init(QueryFilter queryFilter)
        {
            LogicalOperator = queryFilter.LogicalOperator;
            Operator = queryFilter.Operator;
            FieldName = queryFilter.PropertyName;
            FieldValues = queryFilter.PropertyValues;

            if (queryFilter.Filters != null)
            {
                foreach (var filter in queryFilter.Filters)
                {
                    Validators.Add(new QueryFilterValidator(filter));
                }
            }
        }

        /// <summary>
        /// Holds no per-item data in the tree, so one validator can check many items. Example: a
        /// root "Status Equals Open" that holds (true) with one child "Priority GreaterThan 3"
        /// joined by And that fails (false) becomes "true AND false", which returns false.
        /// </summary>
        public bool Validate(EnterprisePropertyDictionary enterprisePropertyDict, List<EnterprisePropertyDefinition> enterprisePropertyDefinitions)
        {

            var propertyStore = new PropertyStore
            {
                EnterprisePropertyDefinitions = enterprisePropertyDefinitions,
                EnterprisePropertyDictionary = enterprisePropertyDict
            };

            var validateExpression = GetValidateExpression(this, false, propertyStore);

            DataTable table = new DataTable();
            // The string contains only true, false, AND, OR and parentheses, so it is evaluated as
            // a constant DataColumn expression and the boxed result is unboxed to bool.
            return (bool)table.Compute(validateExpression, "");
        }

        /// <summary>
        /// Bundles the item's values and the property definitions so they travel through the
        /// recursion as one argument.
        /// </summary>
        private class PropertyStore
        {
            public EnterprisePropertyDictionary EnterprisePropertyDictionary { get; set; }
            public List<EnterprisePropertyDefinition> EnterprisePropertyDefinitions { get; set; }
        }

        /// <summary>
        /// Builds one node's text: its own condition as true or false, then its children's
        /// expressions after a space. When the node is itself a child, that group is parenthesized
        /// so its children bind to it before it joins its siblings, and it is then prefixed with
        /// its own AND/OR. Example: a child with Or, own result false and one child "AND true"
        /// yields "OR (false AND true)".
        /// </summary>
        private string GetValidateExpression(QueryFilterValidator validator, bool appendLogicalOperator, PropertyStore propertyStore)
        {
            string validateExpression = string.Empty;

            if (validator.FieldName == AlwaysTrue)
            {
                validateExpression = "true";
            }
            else if (validator.FieldName == AlwaysFalse)
            {
                validateExpression = "false";
            }
            else if (validator.Operator == FilterOperator.Contains)
            {
                validateExpression = ValidateContainsOperator(validator, propertyStore);
            }
            else
            {
                validateExpression = ValidateSingleValueOperator(validator, propertyStore);
            }

            if (validator.Validators != null && validator.Validators.Count > 0)
            {
                var internalValidation = GetValidateExpression(validator.Validators, propertyStore);
                validateExpression = validateExpression + " " + internalValidation;

                if (appendLogicalOperator)
                {
                    validateExpression = "(" + validateExpression + ")";
                }
            }

            if (appendLogicalOperator)
            {
                validateExpression = GetLogicalOperatorString(validator.LogicalOperator) + " " + validateExpression;
            }

            return validateExpression;
        }

        /// <summary>
        /// Any value other than And maps to OR.
        /// </summary>
        private string GetLogicalOperatorString(FilterLogicalOperator filterLogicalOperator)
        {
            if (filterLogicalOperator == FilterLogicalOperator.And)
            {
                return "AND";
            }
            else
            {
                return "OR";
            }
        }

        /// <summary>
        /// Evaluates a comparison against one value. The first filter value is converted to the
        /// property's type, and null becomes that type's default: empty string, 0,
        /// DateTimeOffset.MinValue or false. Unset item values get the same defaults, so Equals
        /// with a null value matches an item where a text property is unset.
        /// </summary>
        private string ValidateSingleValueOperator(QueryFilterValidator validator, PropertyStore propertyStore)
        {
            var isValid = false;

            var fieldValues = validator.FieldValues?.ToArray();
            var fieldOperator = validator.Operator;
            object fieldValue = null;

            if (fieldValues != null && fieldValues.Length > 0)
            {
                fieldValue = fieldValues[0];
            }

            // A null value is accepted only by Equals and NotEqual, and a boxed numeric value
            // cannot be used with Includes; anything else throws here, before the property is
            // looked up.
            if ((fieldValue == null && (fieldOperator != FilterOperator.Equals && fieldOperator != FilterOperator.NotEqual))
                || (IsNumber(fieldValue) && fieldOperator == FilterOperator.Includes))
            {
                throw new Exception($"The {validator.FieldName} have invalid values {fieldValue}");
            }

            // Definitions are matched by exact, case-sensitive internal name, and the first match
            // wins.
            var enterpriseProperty = propertyStore.EnterprisePropertyDefinitions.FirstOrDefault(e => e.InternalName == validator.FieldName);

            if (enterpriseProperty != null)
            {
                if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Text.Id)
                {
                    isValid = ValidateSingleValueOperatorAsText(validator, propertyStore, fieldValue?.ToString().Trim().ToLower() ?? "");

                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Number.Id)
                {
                    // int.Parse on the value's text throws for values such as "3.5" or ones
                    // outside the Int32 range, instead of failing the condition.
                    isValid = ValidateSingleValueOperatorAsNumber(validator, propertyStore, fieldValue != null ? int.Parse(fieldValue.ToString()) : 0);
                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.DateTime.Id)
                {
                    // DateTimeOffset.Parse reads the text with the current culture's formats and
                    // throws if it cannot.
                    isValid = ValidateSingleValueOperatorAsDateTime(validator, propertyStore, fieldValue != null ? DateTimeOffset.Parse(fieldValue.ToString()) : DateTimeOffset.MinValue);
                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Boolean.Id)
                {
                    isValid = ValidateSingleValueOperatorAsBoolean(validator, propertyStore, fieldValue != null ? bool.Parse(fieldValue.ToString()) : false);
                }
                else
                {
                    throw new Exception($"Unsupported property type with id: {enterpriseProperty.EnterprisePropertyDataTypeId} to filter with 'single-value' operator");
                }
            }
            else
            {
                throw new Exception($"Enterprise property with internal name {validator.FieldName} not found");
            }

            if (!isValid)
            {
                return "false";
            }

            return "true";
        }

        /// <summary>
        /// Supports only Equals and NotEqual; an unset property counts as false, so "Equals false"
        /// matches it.
        /// </summary>
        private bool ValidateSingleValueOperatorAsBoolean(QueryFilterValidator validator, PropertyStore propertyStore, bool requireValue)
        {
            var result = false;
            var fieldOperator = validator.Operator;
            var propertyValue = propertyStore.EnterprisePropertyDictionary.GetBoolean(validator.FieldName) ?? false;

            switch (fieldOperator)
            {
                case FilterOperator.Equals:
                    if (propertyValue == requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.NotEqual:
                    if (propertyValue != requireValue)
                    {
                        result = true;
                    }
                    break;
                default:
                    throw new Exception($"Unsupported filter operator: {fieldOperator} for boolean property.");
            }

            return result;
        }

        /// <summary>
        /// DateTimeOffset comparisons use the UTC instant, so the same moment written with
        /// different offsets is Equal. An unset value counts as MinValue, which is below any parsed
        /// date.
        /// </summary>
        private bool ValidateSingleValueOperatorAsDateTime(QueryFilterValidator validator, PropertyStore propertyStore, DateTimeOffset requireValue)
        {
            var result = false;
            var fieldOperator = validator.Operator;
            var propertyValue = propertyStore.EnterprisePropertyDictionary.GetDateTime(validator.FieldName) ?? DateTimeOffset.MinValue;

            switch (fieldOperator)
            {
                case FilterOperator.Equals:
                    if (propertyValue == requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.NotEqual:
                    if (propertyValue != requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.GreaterEqual:
                    if (propertyValue >= requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.GreaterThan:
                    if (propertyValue > requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.LessEqual:
                    if (propertyValue <= requireValue)
                    {
                        result = true;
                    }
                    break;

                case FilterOperator.LessThan:
                    if (propertyValue < requireValue)
                    {
                        result = true;
                    }
                    break;
                default:
                    throw new Exception($"Unsupported filter operator: {fieldOperator} for datetime property.");
            }

            return result;
        }

        private bool ValidateSingleValueOperatorAsNumber(QueryFilterValidator validator, PropertyStore propertyStore, int requireValue)
        {
            var result = false;
            var fieldOperator = validator.Operator;
            var propertyValue = propertyStore.EnterprisePropertyDictionary.GetNumber(validator.FieldName) ?? 0;

            switch (fieldOperator)
            {
                case FilterOperator.Equals:
                    if (propertyValue == requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.NotEqual:
                    if (propertyValue != requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.GreaterEqual:
                    if (propertyValue >= requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.GreaterThan:
                    if (propertyValue > requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.LessEqual:
                    if (propertyValue <= requireValue)
                    {
                        result = true;
                    }
                    break;

                case FilterOperator.LessThan:
                    if (propertyValue < requireValue)
                    {
                        result = true;
                    }
                    break;
                // Passes when every bit of the required value is set: property 13 (1101) with
                // required 5 (0101) gives 13 & 5 = 5, so true; a required value of 0 always
                // passes.
                case FilterOperator.BitwiseAnd:
                    if ((propertyValue & requireValue) == requireValue)
                    {
                        result = true;
                    }
                    break;
                // Passes when none of the required bits are set: 13 & 2 = 0, so true; 13 & 4 = 4,
                // so false.
                case FilterOperator.BitwiseMissing:
                    if ((propertyValue & requireValue) == 0)
                    {
                        result = true;
                    }
                    break;
                default:
                    throw new Exception($"Unsupported filter operator: {fieldOperator} for number property.");
            }

            return result;
        }

        /// <summary>
        /// Both sides are trimmed and lower-cased, so comparisons ignore case and surrounding
        /// spaces; an unset property compares as the empty string.
        /// </summary>
        private bool ValidateSingleValueOperatorAsText(QueryFilterValidator validator, PropertyStore propertyStore, string requireValue)
        {
            var result = false;
            var fieldOperator = validator.Operator;
            var propertyValue = propertyStore.EnterprisePropertyDictionary.GetText(validator.FieldName)?.Trim().ToLower() ?? "";

            switch (fieldOperator)
            {
                case FilterOperator.Equals:
                    if (propertyValue == requireValue)
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.NotEqual:
                    if (propertyValue != requireValue)
                    {
                        result = true;
                    }
                    break;
                // Substring test: "Project Alpha" includes "alpha". An empty required value is
                // contained in every string, so it always passes Includes and always fails
                // Excludes.
                case FilterOperator.Includes:
                    if (propertyValue.Contains(requireValue))
                    {
                        result = true;
                    }
                    break;
                case FilterOperator.Excludes:
                    if (!propertyValue.Contains(requireValue))
                    {
                        result = true;
                    }
                    break;
                default:
                    throw new Exception($"Unsupported filter operator: {fieldOperator} for text property.");
            }

            return result;
        }

        /// <summary>
        /// Passes when the item's value matches any of the filter's values; a null or empty list
        /// throws. Text and number compare one stored value. Person, taxonomy and keyword
        /// properties hold lists and pass when any filter value is in that list. Null filter values
        /// and values that fail to parse are skipped instead of throwing.
        /// </summary>
        private string ValidateContainsOperator(QueryFilterValidator validator, PropertyStore propertyStore)
        {
            var isValid = false;
            var fieldValues = validator.FieldValues;

            if (fieldValues == null || fieldValues.Count == 0)
            {
                throw new Exception("Invalid field values for Contains operator");
            }

            var enterpriseProperty = propertyStore.EnterprisePropertyDefinitions.FirstOrDefault(e => e.InternalName == validator.FieldName);

            if (enterpriseProperty != null)
            {
                if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Text.Id)
                {
                    var textValue = propertyStore.EnterprisePropertyDictionary.GetText(validator.FieldName)?.Trim().ToLower() ?? "";

                    // A null filter value yields null, so it never equals the item's text, which
                    // is never null here.
                    isValid = fieldValues.Any(fieldValue => fieldValue?.ToString().Trim().ToLower() == textValue.ToLower());
                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Number.Id)
                {
                    var numberValue = propertyStore.EnterprisePropertyDictionary.GetNumber(validator.FieldName) ?? 0;

                    isValid = fieldValues.Where(fieldValue => fieldValue != null)
                        .Any(fieldValue => int.TryParse(fieldValue.ToString(), out var intValue) && intValue == numberValue);
                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Person.Id)
                {
                    var personValues = propertyStore.EnterprisePropertyDictionary.GetPerson(validator.FieldName) ?? new List<Identity>();
                    // Hash set of each identity's string form, so each filter value is checked in
                    // constant time.
                    var personValuesAsHash = personValues.Where(p => p != null).Select(p => p.ToString()).ToHashSet();

                    // Each filter value is converted to an Identity and then cast to string before
                    // the lookup.
                    isValid = fieldValues.Where(fieldValue => fieldValue != null)
                        .Any(fieldValue => personValuesAsHash.Contains((string)ParseToIdentityId(fieldValue)));
                }
                else if (enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.Taxonomy.Id ||
                   enterpriseProperty.EnterprisePropertyDataTypeId == Constants.EnterprisePropertyDataTypes.EnterpriseKeywords.Id)
                {
                    // Taxonomy and enterprise-keyword properties share this branch and are stored
                    // as lists of term Guids.
                    var taxonomyValues = propertyStore.EnterprisePropertyDictionary.GetTaxonomy(validator.FieldName) ?? new List<Guid>();
                    var taxonomyValuesAsHash = taxonomyValues.ToHashSet();

                    // Values whose text is not a Guid are skipped.
                    isValid = fieldValues.Where(fieldValue => fieldValue != null)
                        .Any(fieldValue => Guid.TryParse(fieldValue.ToString(), out var taxonomyTermId) && taxonomyValuesAsHash.Contains(taxonomyTermId));
                }
                else
                {
                    throw new Exception($"Unsupported property type with id: {enterpriseProperty.EnterprisePropertyDataTypeId} to filter with 'contains' operator");
                }
            }
            else
            {
                throw new Exception($"Enterprise property with internal name {validator.FieldName} not found");
            }

            if (!isValid)
            {
                return "false";
            }

            return "true";
        }

        /// <summary>
        /// Concatenates each child's prefixed expression with single spaces, so "AND true" and "OR
        /// false" become "AND true OR false"; an empty list gives an empty string.
        /// </summary>
        private string GetValidateExpression(List<QueryFilterValidator> validators, PropertyStore propertyStore)
        {
            var validateExpression = string.Empty;

            for (int i = 0; i < validators.Count; i++)
            {
                var validator = validators[i];

                validateExpression += GetValidateExpression(validator, true, propertyStore);

                if (i < validators.Count - 1)
                {
                    // not last item of the validators list
                    validateExpression += " ";
                }
            }

            return validateExpression;
        }

        /// <summary>
        /// True only for boxed built-in numeric types; a numeric string such as "5" does not count
        /// as a number here.
        /// </summary>
        private bool IsNumber(object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        /// <summary>
        /// Round-trips the value through JSON, so an object of any type whose JSON fields match
        /// those of Identity becomes an Identity.
        /// </summary>
        private Identity ParseToIdentityId(object value)
        {
            return JsonConvert.DeserializeObject<Identity>(JsonConvert.SerializeObject(value));
        }

    }
}
