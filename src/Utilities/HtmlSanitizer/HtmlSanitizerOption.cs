using System;

namespace Calrara.Fx.Utilities.HtmlSanitizer;

/// <summary>
/// Represents htmlsanitizer type
/// </summary>
public enum HtmlSanitizerType
{
    /// <summary>
    /// Sanitization type by white list
    /// </summary>
    WhiteList,
    /// <summary>
    /// Sanitization type by black list
    /// </summary>
    BlackList
}


/// <summary>
/// Enum for markup remove reasons
/// </summary>
public enum RemoveReason
{
    /// <summary>
    /// Tag removed due to not allowed
    /// </summary>
    NotAllowedTag,

    /// <summary>
    /// Attribute removed due to not allowed
    /// </summary>
    NotAllowedAttribute,

    /// <summary>
    /// Style removed due to not allowed
    /// </summary>
    NotAllowedStyle,

    /// <summary>
    /// Url value removed due to not allowed
    /// </summary>
    NotAllowedUrlValue,

    /// <summary>
    /// Value removed due to not allowed
    /// </summary>
    NotAllowedValue,

    /// <summary>
    /// CSS class removed due to not allowed
    /// </summary>
    NotAllowedCssClass,

    /// <summary>
    /// Class attribute removed due to having an empty value after cleaning
    /// </summary>
    ClassAttributeEmpty,

    /// <summary>
    /// Style attribute removed due to having an empty value after cleaning
    /// </summary>
    StyleAttributeEmpty
}
