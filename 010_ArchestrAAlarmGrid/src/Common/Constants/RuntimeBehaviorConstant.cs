/*
 * String values for runtime behaviour settings: four actions named ...Others, Disable, and the
 * three row-selection modes. A private constructor keeps the class static-only.
 */
using System;

namespace ArchestrA.AlarmGrid.Common.Constants
{
    internal class RuntimeBehaviorConstant
    {
        public const string ACKOTHERS = "AckOthers";
        public const string HIDEOTHERS = "HideOthers";
        public const string SHELVEOTHERS = "ShelveOthers";
        public const string UNSHELVEOTHERS = "UnshelveOthers";
        public const string DISABLE = "Disable";
        public const string ROWSELECTION_NO = "No";
        public const string ROWSELECTION_SINGLE = "Single";
        public const string ROWSELECTION_MULTIPLE = "Multiple";


        private RuntimeBehaviorConstant() 
        { 
        }

        /// <summary>
        /// Empty holder; its private constructor blocks instances.
        /// </summary>
        internal class ExceptionConstant
        {
            private ExceptionConstant() { }
        }
    }
   
}
