// Stands in for the graphics host's expressions, as far as the trend's pens (025 aaPenItem) use them (the saved
// graphic's binary streams are the host stand-in's): an expression is a constant (a number or quoted text), a tag reference
// (a name), or an expression over tags (anything with an operator); it is saved as its text.
using System;
using System.Globalization;
using System.Xml;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace HistClientDialogs
{
    class HostExpressionCreator : IExpressionCreator
    {
        public IExpression CreateExpression()
        {
            return new HostExpression();
        }
    }

    class HostExpression : IExpression
    {
        string m_text = string.Empty;
        aaExpressionType m_kind;
        string m_error = string.Empty;

        public string ExpressionString
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public aaExpressionType ExpectedExpressionType { get; set; }
        public bool AllowEmptyExpressionString { get; set; }
        public bool HasError { get { return m_error.Length > 0; } }
        public string ErrorString { get { return m_error; } }
        public bool IsConstant { get { return m_kind == aaExpressionType.aaConstantExpression; } }
        public bool IsExpression { get { return m_kind == aaExpressionType.aaTagExpression; } }
        public IData Value { get { return null; } }
        public IQuality Quality { get { return null; } }

        /// <summary>Finds the kind of the text; an error when it is empty (not allowed) or of a kind not expected.</summary>
        public void Compile(ICompiledData compiledData)
        {
            string text = m_text.Trim();
            double number;
            if (text.Length == 0)
                m_kind = 0;
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"'))
                m_kind = aaExpressionType.aaConstantExpression;
            else if (text.IndexOfAny("+-*/()<>=&| ".ToCharArray()) >= 0)
                m_kind = aaExpressionType.aaTagExpression;
            else
                m_kind = aaExpressionType.aaTagReference;
            if (text.Length == 0)
                m_error = AllowEmptyExpressionString ? string.Empty : "The expression is empty.";
            else if (ExpectedExpressionType != 0 && (ExpectedExpressionType & m_kind) == 0
                && !(m_kind == aaExpressionType.aaTagReference && (ExpectedExpressionType & aaExpressionType.aaTagExpression) != 0))
                m_error = "'" + text + "' is not a " + ExpectedExpressionType + ".";
            else
                m_error = string.Empty;
        }

        public IExpression Clone()
        {
            return (IExpression)MemberwiseClone();
        }

        public void Save(XmlDocument document, XmlNode node)
        {
            node.InnerText = m_text;
        }

        public void Load(XmlNode node)
        {
            m_text = node.InnerText;
            Compile(null);
        }

        public void Save(IBinaryWriter writer)
        {
            writer.Write(m_text);
        }

        public void Load(IBinaryReader reader)
        {
            m_text = reader.ReadString();
            Compile(null);
        }

        public void Dispose()
        {
        }
    }
}
