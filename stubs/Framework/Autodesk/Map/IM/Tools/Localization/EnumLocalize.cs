// Stand-in for the framework's enumeration texts: the name users see for an enumeration value.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Autodesk.Map.IM.Tools.Localization
{
    public static class EnumLocalize
    {
        /// <summary>The value's [Description] text, else its name with the words apart ("SlopedDistance" -> "Sloped distance").</summary>
        public static string GetEnumDescription(Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (description != null)
            {
                return description.Description;
            }

            string words = Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
            return words.Length > 1 ? words.Substring(0, 1) + words.Substring(1).ToLowerInvariant() : words;
        }
    }
}
