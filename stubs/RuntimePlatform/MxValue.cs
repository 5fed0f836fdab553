// Stand-in for the runtime platform's value type (MxValue) and its data types, file time and elapsed
// time structures: a value holds what it was given under its data type and converts it on each Get
// (invariant culture); a conversion that cannot be made throws, as a conversion of the given value would.
using System;
using System.Globalization;

namespace ArchestrA.Core
{
    /// <summary>Data types of a value. Runtime objects name them in two ways; the alias members carry the second names.</summary>
    public enum MxDataType
    {
        MxDataTypeUnknown = -1,
        MxNoData = 0,
        MxDataTypemxEmpty = MxNoData,
        MxBoolean = 1,
        MxDataTypemxBoolean = MxBoolean,
        MxInteger = 2,
        MxDataTypemxInteger = MxInteger,
        MxFloat = 3,
        MxDataTypemxFloat = MxFloat,
        MxDouble = 4,
        MxDataTypemxDouble = MxDouble,
        MxString = 5,
        MxDataTypemxString = MxString,
        MxTime = 6,
        MxDataTypemxTime = MxTime,
        MxElapsedTime = 7,
        MxDataTypemxElapsedTime = MxElapsedTime,
        MxReferenceType = 8,
        MxDataTypemxReference = MxReferenceType,
        MxStatusType = 9,
        MxDataTypeEnum = 10,
        MxDataTypemxEnum = MxDataTypeEnum,
        MxSecurityClassificationEnum = 11,
        MxDataQualityType = 12,
        MxQualifiedEnum = 13,
        MxQualifiedStruct = 14,
        MxDataTypemxStructure = MxQualifiedStruct,
        MxInternationalizedString = 15,
        MxDataTypemxInternationalizedString = MxInternationalizedString,
        MxBigString = 16,
        MxDataTypeEND = 17,
    }

    /// <summary>A time as a Windows file time (100 ns since 1601-01-01 UTC) in two halves.</summary>
    public struct VBFILETIME
    {
        public int HighDateTime;
        public int LowDateTime;
    }

    /// <summary>An elapsed time in 100 ns ticks, in two halves.</summary>
    public struct VB_LARGE_INTEGER
    {
        public int HighPart;
        public int LowPart;
    }

    public interface IMxValue
    {
        void GetDimensionCount(out short count);
        MxDataType GetDataType();
        bool GetBoolean();
        int GetInteger();
        float GetFloat();
        double GetDouble();
        string GetString();
        void GetTime(out VBFILETIME time);
        VB_LARGE_INTEGER GetElapsedTime();
    }

    public class MxValue : IMxValue
    {
        MxDataType type = MxDataType.MxNoData;
        object value;

        public void Empty() { Put(MxDataType.MxNoData, null); }
        public void PutBoolean(bool v) { Put(MxDataType.MxBoolean, v); }
        public void PutInteger(int v) { Put(MxDataType.MxInteger, v); }
        public void PutFloat(float v) { Put(MxDataType.MxFloat, v); }
        public void PutDouble(double v) { Put(MxDataType.MxDouble, v); }
        public void PutString(string v) { Put(MxDataType.MxString, v); }

        public void PutTime(ref VBFILETIME t)
        {
            long fileTime = ((long)t.HighDateTime << 32) | (uint)t.LowDateTime;
            Put(MxDataType.MxTime, DateTime.FromFileTimeUtc(fileTime));
        }

        public void PutElapsedTime(ref VB_LARGE_INTEGER i)
        {
            Put(MxDataType.MxElapsedTime, new TimeSpan(((long)i.HighPart << 32) | (uint)i.LowPart));
        }

        void Put(MxDataType t, object v)
        {
            type = t;
            value = v;
        }

        /// <summary>Values here are single values, never arrays.</summary>
        public void GetDimensionCount(out short count) { count = 0; }
        public MxDataType GetDataType() { return type; }
        public bool GetBoolean() { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
        public int GetInteger() { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        public float GetFloat() { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
        public double GetDouble() { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }

        public string GetString()
        {
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void GetTime(out VBFILETIME time)
        {
            DateTime t = value is string ? DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
                : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            long fileTime = t.ToFileTimeUtc();
            time.HighDateTime = (int)(fileTime >> 32);
            time.LowDateTime = (int)(fileTime & 0xffffffff);
        }

        public VB_LARGE_INTEGER GetElapsedTime()
        {
            TimeSpan span = value is string ? TimeSpan.Parse((string)value, CultureInfo.InvariantCulture) : (TimeSpan)value;
            VB_LARGE_INTEGER i;
            i.HighPart = (int)(span.Ticks >> 32);
            i.LowPart = (int)(span.Ticks & 0xffffffff);
            return i;
        }
    }
}
