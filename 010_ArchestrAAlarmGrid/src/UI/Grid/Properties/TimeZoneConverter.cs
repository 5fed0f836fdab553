using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>Offers the machine's time zones (display names) for the time zone property.</summary>
    public class TimeZoneConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> names = new List<string>();
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
                names.Add(zone.DisplayName);
            return new StandardValuesCollection(names);
        }
    }
}
