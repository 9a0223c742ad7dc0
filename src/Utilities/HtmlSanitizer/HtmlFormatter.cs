/*
 * Serializes attributes for HTML output through AngleSharp's markup formatter, overriding only
 * attribute rendering. The attribute name is chosen by namespace, and the value is always wrapped
 * in double quotes with entity escaping. Instance is a shared singleton, so the formatter holds no
 * per-call state.
 */
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Customized HtmlMarkupFormatter.
    /// </summary>
    class HtmlFormatter : HtmlMarkupFormatter
    {
        /// <summary>
        /// The type has no fields, so one shared instance can serve every caller.
        /// </summary>
        public static readonly HtmlFormatter Instance = new HtmlFormatter();

        protected override string Attribute(IAttr attr)
        {
            var namespaceUri = attr.NamespaceUri;
            var name = attr.LocalName;
            var value = attr.Value;

            var attributeBuilder = new StringBuilder();

            // An attribute without a namespace is written by its local name alone, for example
            // class.
            if (string.IsNullOrEmpty(namespaceUri))
            {
                attributeBuilder.Append(name);
            }
            else if (namespaceUri == NamespaceNames.XmlUri)
            {
                // An attribute in the XML namespace with local name lang is written as its xml
                // prefix, a colon, then lang.
                attributeBuilder.Append(NamespaceNames.XmlPrefix).Append(':').Append(name);
            }
            else if (namespaceUri == NamespaceNames.XLinkUri)
            {
                attributeBuilder.Append(NamespaceNames.XLinkPrefix).Append(':').Append(name);
            }
            else if (namespaceUri == NamespaceNames.XmlNsUri)
            {
                // For the xmlns namespace URI the name goes through XmlNamespaceLocalName rather
                // than being prefixed directly.
                attributeBuilder.Append(XmlNamespaceLocalName(name));
            }
            else
            {
                // Unknown namespaces fall back to attr.Name instead of LocalName, so whatever
                // qualified form the attribute carries is kept.
                attributeBuilder.Append(attr.Name);
            }

            // Output is always name="...". A single quote is not escaped because it cannot end a
            // double-quoted value.
            attributeBuilder.Append('=').Append('"');

            // Escapes per character: ampersand, no-break space, double quote, less-than and
            // greater-than become entities. For example a<"b" becomes a&lt;&quot;b&quot;.
            for (var i = 0; i < value.Length; i++)
            {
                switch (value[i])
                {
                    case '&':
                        attributeBuilder.Append("&amp;");
                        break;
                    case '\u00A0':
                        attributeBuilder.Append("&nbsp;");
                        break;
                    case '"':
                        attributeBuilder.Append("&quot;");
                        break;
                    case '<':
                        attributeBuilder.Append("&lt;");
                        break;
                    case '>':
                        attributeBuilder.Append("&gt;");
                        break;
                    default:
                        attributeBuilder.Append(value[i]);
                        break;
                }
            }

            // An empty value yields name="".
            return attributeBuilder.Append('"').ToString();
        }
    }
}
