using System.Collections.Generic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Grid.Properties;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// References in query and filter text: "&lt;tag&gt;" stands for the current value of the tag, which the
    /// control subscribes as an expression named after the reference.
    /// </summary>
    public static class ReferenceManager
    {
        /// <summary>The value written for a reference that has no value yet.</summary>
        private const string NoData = "nodata";

        public static bool IsStringContainRef(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            int start = text.IndexOf(ConstValues.REF_PRE);
            return start >= 0 && text.IndexOf(ConstValues.REF_POST, start + 1) > start + 1;
        }

        /// <summary>The first reference of the text, without its brackets.</summary>
        public static string GetRefString(string text)
        {
            int start = text.IndexOf(ConstValues.REF_PRE);
            int end = text.IndexOf(ConstValues.REF_POST, start + 1);
            return text.Substring(start + ConstValues.REF_PRE.Length, end - start - ConstValues.REF_PRE.Length).Trim();
        }

        /// <summary>Writes the expression's value in place of its reference.</summary>
        public static string ReplaceSingleRefString(string text, ExpressionData expressData)
        {
            string value = ValueOf(expressData);
            if (value == null)
                return text;
            return text.Replace(ConstValues.REF_PRE + NameOf(expressData) + ConstValues.REF_POST, value);
        }

        /// <summary>Writes every reference's value in its place; a reference without a value becomes "nodata".</summary>
        public static string ReplaceRefString(string text, List<ExpressionData> expressDataList)
        {
            while (IsStringContainRef(text))
            {
                string reference = GetRefString(text);
                string value = null;
                if (expressDataList != null)
                    foreach (ExpressionData data in expressDataList)
                        if (string.Compare(NameOf(data), reference, true) == 0 && (value = ValueOf(data)) != null)
                            break;
                int start = text.IndexOf(ConstValues.REF_PRE);
                int end = text.IndexOf(ConstValues.REF_POST, start + 1);
                text = text.Substring(0, start) + (value ?? NoData) + text.Substring(end + ConstValues.REF_POST.Length);
            }
            return text;
        }

        /// <summary>The reference an expression stands for: its expression text (as the control creates reference expressions).</summary>
        private static string NameOf(ExpressionData data)
        {
            return data == null || data.Expression == null ? null : data.Expression.ExpressionString;
        }

        private static string ValueOf(ExpressionData data)
        {
            if (data == null || data.Expression == null || data.Expression.Value == null)
                return null;
            return data.Expression.Value.String;
        }
    }
}
