// Stand-in for the survey module's translated enumerations: the values of an enumeration with the names users see, for lists and combo boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Tools.Localization;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedEnumeration : List<TranslatedEnumeration.Item>
    {
        protected TranslatedEnumeration(IEnumerable<Enum> values)
        {
            AddRange(values.Select(v => new Item(v)));
        }

        protected TranslatedEnumeration(Type enumType)
            : this(Enum.GetValues(enumType).Cast<Enum>().Distinct())
        {
        }

        /// <summary>Keeps only the given values.</summary>
        public void SetFilter(params Enum[] values)
        {
            RemoveAll(item => !values.Contains(item.EnumObject));
        }

        /// <summary>One value with the name users see.</summary>
        public class Item
        {
            public Item(Enum value)
            {
                EnumObject = value;
                Name = EnumLocalize.GetEnumDescription(value);
            }

            public Enum EnumObject { get; }

            public string Name { get; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
