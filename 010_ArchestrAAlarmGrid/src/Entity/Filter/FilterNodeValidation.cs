/*
 * Checks filter comparison nodes before they are used, logging a localized error and returning
 * false at the first problem. The base check requires a column and, when a value is set, an
 * operator other than NotSet. String values then have every single quote removed and, unless
 * blank, are passed to Validate(object). Subclasses override that method to require a parseable
 * Boolean or Guid.
 */
using System;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    public class FilterNodeValidation
    {
        public virtual bool Validate(FilterCompareNode node)
        {
            if (node.NodeColumn == null)
            {
                Logger.GetLog().Error(StringUtil.GetErrorMessage("Error_CompareNodeNoColumn"));
                return false;
            }
            // Nodes without a value pass once the column check succeeds. Non-string values and
            // blank strings also pass without any type check.
            if (node.NodeValue != null)//check this even for string type
            {
                if (node.Oper == null || node.Oper.Operator == FilterOperator.NotSet)
                {
                    Logger.GetLog().Error(StringUtil.GetErrorMessage("Error_CompareNodeNoOperator", node.NodeName));
                    return false;
                }
                if (node.NodeValue == null)
                    node.NodeValue = "";
                if (node.NodeValue.GetType() == typeof(string))
                {
                    // Example: 'TRUE' becomes TRUE, which the Boolean subclass accepts because
                    // bool.TryParse ignores case.
                    string val = node.NodeValue.ToString().Replace("'", "");
                    if (val.Trim() != "")
                        return Validate(val);

                }
            }
            return true;

        }

        /// <summary>
        /// The base type accepts any value; only the subclasses below restrict it.
        /// </summary>
        public virtual bool Validate(object value)
        {
            return true;
        }
    }

    public class FilterNodeBooleanValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "")
                return true;
            bool valError;
            bool isValid = bool.TryParse(value.ToString(), out valError);
            if (isValid == true)
            {
                return true;
            }
            return false;
        }
    }

    public class FilterNodeGuidValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "")
                return true;
            Guid valError;
            bool isValid = Guid.TryParse(value.ToString(), out valError);
            if (isValid == true)
            {
                return true;
            }
            return false;
        }
    }
}
