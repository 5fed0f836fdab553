using System;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>Names the legacy setting ("AlarmControlGrid.X") a property is saved and imported under.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NeedSerializeAttribute : Attribute
    {
        public NeedSerializeAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
