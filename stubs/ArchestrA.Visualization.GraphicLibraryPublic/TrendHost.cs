// Stands in for the graphics host's public interface members that the trend's pens, options and appearance
// (025) call beside those of the alarm grid: expressions with their kind, errors, copies and saved forms, the
// 64-bit and decimal values of the saved graphic's binary streams, and the configuration site's error notice.
using System;
using System.Xml;

namespace ArchestrA.Visualization.GraphicLibraryPublic
{
    /// <summary>What an expression may be: a constant, an expression over tags, or a plain tag reference.</summary>
    [Flags]
    public enum aaExpressionType
    {
        aaConstantExpression = 1,
        aaTagExpression = 2,
        aaTagReference = 4,
    }

    public partial interface IExpression
    {
        aaExpressionType ExpectedExpressionType { get; set; }
        bool AllowEmptyExpressionString { get; set; }
        bool IsExpression { get; }
        bool IsConstant { get; }
        string ErrorString { get; }
        IExpression Clone();
        void Save(XmlDocument document, XmlNode node);
        void Save(IBinaryWriter writer);
        void Load(XmlNode node);
        void Load(IBinaryReader reader);
    }

    public partial interface IBinaryReader
    {
        long ReadInt64();
        decimal ReadDecimal();
    }

    public partial interface IBinaryWriter
    {
        void Write(long value);
        void Write(decimal value);
    }

    public partial interface ICustomConfigurationSite
    {
        void ErrorStateChanged();
    }
}
