// Stands in for the configuration environment's editor framework: the aa controls that editors place
// on their pages. Each may name an attribute of the object (shown and written back by the base form)
// and a phrase of a dictionary (its localized text).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArchestraEditorFramework
{
    public enum LockState
    {
        Unlocked = 0,
        Locked = 1,
        UnlockedAndLocked = 2,
    }

    public class DataChangeEventArgs : EventArgs
    {
    }

    public static class Logger
    {
        public static void LogTrace(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }

    internal interface IaaControl
    {
        string Attribute { get; }
        string Dictionary { get; }
        string PhraseID { get; }
        /// <summary>Shows the attribute's value.</summary>
        void Show(object value);
        /// <summary>Raised with the new value when the user changes it.</summary>
        event Action<object> Changed;
    }

    public class aaTabPage : TabPage, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        void IaaControl.Show(object value) { }
        event Action<object> IaaControl.Changed { add { } remove { } }
    }

    public class aaLabel : Label, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        void IaaControl.Show(object value) { }
        event Action<object> IaaControl.Changed { add { } remove { } }
    }

    public class aaButton : Button, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        void IaaControl.Show(object value) { }
        event Action<object> IaaControl.Changed { add { } remove { } }
    }

    public class aaGroupBox : GroupBox, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        void IaaControl.Show(object value) { }
        event Action<object> IaaControl.Changed { add { } remove { } }
    }

    public class aaCheckBox : CheckBox, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        public event Action<object> Changed;

        void IaaControl.Show(object value)
        {
            Checked = Convert.ToBoolean(value);
            CheckedChanged += delegate { if (Changed != null) Changed(Checked); };
        }
    }

    public class aaTextBox : TextBox, IaaControl
    {
        public aaTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        public event Action<object> Changed;

        void IaaControl.Show(object value)
        {
            Text = Convert.ToString(value);
            TextChanged += delegate { if (Changed != null) Changed(Text); };
        }
    }

    public class aaCustomUpDown : NumericUpDown, IaaControl
    {
        public string Attribute { get; set; }
        public string Dictionary { get; set; }
        public string PhraseID { get; set; }
        public event Action<object> Changed;

        void IaaControl.Show(object value)
        {
            Value = Convert.ToDecimal(value);
            ValueChanged += delegate { if (Changed != null) Changed(Value); };
        }
    }

    public class aaLockIcon : PictureBox
    {
        public string Attribute { get; set; }

        /// <summary>The lock of the attribute, as a LockState number.</summary>
        public int GetLockState()
        {
            aaBaseEditorForm form = FindForm(this);
            return form == null || Attribute == null ? (int)LockState.Unlocked : (int)form.LockStateOf(Attribute);
        }

        internal static aaBaseEditorForm FindForm(Control c)
        {
            while (c != null && !(c is aaBaseEditorForm))
                c = c.Parent;
            return (aaBaseEditorForm)c;
        }
    }

    public class aaSecurityClassificationIcon : PictureBox
    {
        public string Attribute { get; set; }
    }
}

namespace ArchestrA.UIGlobal
{
    /// <summary>Lock states as the lock icons give them.</summary>
    public static class eLockState
    {
        public const int UNLOCKED = (int)ArchestraEditorFramework.LockState.Unlocked;
        public const int LOCKED = (int)ArchestraEditorFramework.LockState.UnlockedAndLocked;
    }
}

namespace ArchestrA.EditorFramework.DesignPane
{
    public static class Logger
    {
        public static void LogWarning(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
