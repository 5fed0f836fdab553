/*
 * Holds one page of events as read from a response: a header with a count, a continuation token
 * and a property-name-to-index map, and rows that each map those indices to values.
 */
using System.Collections.Generic;

namespace ArchestrA.AlarmGrid.Entity.Alarm
{
    class SlimEvent
    {
        public SlimEventHeader header;
        public List<Dictionary<int, object>> propertyValues;

        public SlimEvent()
        {
            header = new SlimEventHeader();
            propertyValues = new List<Dictionary<int, object>>();
        }
    }

    class SlimEventHeader
    {
        public int Count;
        public string skipToken;
        public Dictionary<string, int> propertyNames;

        internal SlimEventHeader()
        {
            propertyNames =
                new Dictionary<string, int>();
        }
    }
}
