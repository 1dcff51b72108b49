// Stand-in for the host's XmlKit: the XmlNode attribute and child helpers the kit calls.
using System;
using System.Globalization;
using System.Xml;

namespace TELTATRO.XmlKit
{
    public static class XmlExtensions
    {
        public static string GetAttributeString(this XmlNode node, string name) => GetAttributeString(node, name, null, false);

        public static string GetAttributeString(this XmlNode node, string name, string defaultValue, bool unused)
        {
            XmlAttribute attribute = node.Attributes?[name];
            return attribute != null ? attribute.Value : defaultValue;
        }

        public static bool GetAttributeBool(this XmlNode node, string name)
        {
            string value = GetAttributeString(node, name);
            return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");
        }

        /// <summary>DateTime.MinValue when the attribute is missing or not a date.</summary>
        public static DateTime GetAttributeDateTime(this XmlNode node, string name)
        {
            string value = GetAttributeString(node, name);
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ? result : DateTime.MinValue;
        }

        public static void SetAttributeString(this XmlNode node, string name, string value, bool unused)
        {
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
            attribute.Value = value ?? string.Empty;
            node.Attributes.SetNamedItem(attribute);
        }

        public static XmlNode AddChild(this XmlNode node, string name, bool unused)
        {
            XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
            return node.AppendChild(doc.CreateElement(name));
        }

        /// <summary>The first descendant element (of any name when name is null) whose attribute has value.</summary>
        public static XmlNode LookupDescendantWithAttribute(this XmlNode node, string name, string attribute, string value)
        {
            foreach (XmlNode child in node.SelectNodes(".//*"))
            {
                if ((name == null || child.Name == name) && GetAttributeString(child, attribute) == value)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
