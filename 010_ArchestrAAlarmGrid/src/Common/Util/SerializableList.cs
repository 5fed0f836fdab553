using System;
using System.Collections.Generic;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>A list that the binary formatter saves with the graphic.</summary>
    [Serializable]
    public class SerializableList<T> : List<T>
    {
    }
}
