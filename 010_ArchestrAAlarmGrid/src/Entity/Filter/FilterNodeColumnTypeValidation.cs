/*
 * Checks filter input values by column type: alarm state, duration, 0–999 range, numeric and time.
 * Each Validate override accepts a blank or whitespace-only value, so an unfilled field never
 * fails; otherwise the value must parse as its type. Only the state check defers to the base
 * validation for non-string values; the time check rejects them outright.
 */
using System;
using System.Text.RegularExpressions; 
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.HotBackUp;
using ArchestrA.AlarmGrid.Common.Log;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    public class FilterNodeStateValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.GetType() == typeof(string))
            {
                if (value.ToString().Trim() == "")
                    return true;

                //Trim the "'" symbles.
                string state = value.ToString().Replace("'", "");

                //Check whether the AlarmState is valid value.
                EnumDescriptionAttribute.NameDesc valueNameDesc =
                    EnumDescriptionAttribute.GetEnumNameValue(AlarmState.ACK, state);
                
                // GetEnumNameValue returns null when the quote-stripped text names no AlarmState
                // member.
                if (valueNameDesc != null)
                    return true;

                return false;
            }

            return base.Validate(value);
        }
    }

    public class FilterNodeDurationValidation : FilterNodeValidation
    {
        //The duration format ddd HH:mm:ss fff
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "")
                return true;

            // Expects three digits, a space, hour 00–23, two ":mm" parts of 00–59, a space and
            // three digits, e.g. "001 23:59:59 500"; the pattern has no anchors, so IsMatch
            // succeeds if any part of the string matches.
            Regex reg = new Regex(@"[0-9]{3}\s([0-1][0-9]|[2][0-3])([:]([0-5][0-9])){2}\s[0-9]{3}");
            return reg.IsMatch((string)value);
        }

    }

    public class FilterNodeInRangeValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "")
                return true;

            if (StringUtil.IsInteger(value.ToString()))
            {
                Int32 iVal = Convert.ToInt32(value);
                // Accepts whole numbers 0 through 999 inclusive; "1000" or "-1" return false.
                if (iVal >= 0 && iVal <= 999)
                    return true;
            }

            return false;
        }
    }

    public class FilterNodeNumericValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "")
                return true;

            if (StringUtil.IsNumeric(value.ToString()))
            {
                return true;
            }

            return false;
        }
    }

    public class FilterNodeTimeValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            Type valueType = value.GetType();

            if (valueType == typeof(string))
            {
                if (value.ToString().Trim() == "")
                    return true;

                try
                {
                    string timeValue = value.ToString().Replace("'", "");
                    DateTime dtValue;
                    
                    // Tries a current-culture parse first and only then the exact "yyyy-MM-dd
                    // HH:mm:ss" layout; a FormatException from the exact parse lands in the catch
                    // and yields false.
                    if(!DateTime.TryParse(timeValue, out dtValue))
                    {
                         dtValue = DateTime.ParseExact(timeValue,
                               "yyyy-MM-dd HH:mm:ss", ArchestrA.AlarmGrid.Common.Util.Util.GetDefaultCultureInfo().DateTimeFormat);
                    }

                    return true;
                }
                catch (Exception )
                {
                    return false;
                }
            }

            return false;
        }
    }
}
