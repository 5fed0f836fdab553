using System;

namespace ArchestrA.AlarmGrid.UI.Action
{
    /// <summary>
    /// Class that is used to validate UI data or inputs.
    /// </summary>
    public class ValidationAction
    {
        /// <summary>
        /// This function validates the priority range to be between 1 and 999.
        /// </summary>
        /// <param name="priority">Priority that has to be validated</param>
        /// <returns>true if validation succeeds else fail.</returns>
        public static bool ValidatePriority(int priority)
        {
            // Both limits are inclusive: 1 and 999 pass, while 0, negative values and 1000 fail.
            if ((priority >= 1) &&
               (priority <= 999))
            {
                return true;
            }
            return false;
        }
    }
}
