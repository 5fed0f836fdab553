using System;
using System.Reflection;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>
    /// Description of an enum member (the SQL text of a filter operator, the display text of a state group);
    /// members without it are described by their name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }

        public class NameDesc
        {
            public string Name;
            public string Description;
        }

        public static NameDesc GetEnumNameValue(Enum value)
        {
            return Describe(value.GetType().GetField(value.ToString()));
        }

        /// <summary>The member of the value's enum whose name or description is the text, ignoring case; null if none.</summary>
        public static NameDesc GetEnumNameValue(Enum value, string text)
        {
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                NameDesc nameDesc = Describe(field);
                if (string.Compare(nameDesc.Name, text, true) == 0 || string.Compare(nameDesc.Description, text, true) == 0)
                    return nameDesc;
            }
            return null;
        }

        /// <summary>The member of the value's enum named or described by the text; the given value if none.</summary>
        public static Enum DescriptionToEnum(Enum value, string description)
        {
            NameDesc nameDesc = GetEnumNameValue(value, description);
            return nameDesc == null ? value : (Enum)Enum.Parse(value.GetType(), nameDesc.Name);
        }

        private static NameDesc Describe(FieldInfo field)
        {
            NameDesc nameDesc = new NameDesc();
            nameDesc.Name = field.Name;
            EnumDescriptionAttribute attribute = (EnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescriptionAttribute));
            nameDesc.Description = attribute != null ? attribute.Description : field.Name;
            return nameDesc;
        }
    }
}
