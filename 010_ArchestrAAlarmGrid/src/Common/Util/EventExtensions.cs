using System;
using System.Collections.Generic;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>Conversion of the values of a REST event page (BSON values) to the type a column needs.</summary>
    public static class EventExtensions
    {
        /// <summary>The named value of a JSON object as T; default(T) when the object has no such value.</summary>
        public static T GetPropertyValue<T>(this Dictionary<string, object> values, string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value != null ? ConvertTo<T>(value) : default(T);
        }

        public static T ConvertTo<T>(object value)
        {
            if (value is T)
                return (T)value;
            if (typeof(T) == typeof(DateTime) && value is string)
                return (T)(object)DateTime.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
