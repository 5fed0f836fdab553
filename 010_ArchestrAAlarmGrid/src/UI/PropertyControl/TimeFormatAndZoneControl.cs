using System;
using System.Drawing;
using System.Windows.Forms;
using ArchestrA.AlarmGrid.UI.Grid;
using ArchestrA.AlarmGrid.UI.UnredoEntity;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.Common.Util;

namespace ArchestrA.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// The Time Format and Zone page: the format kind (.NET, or user-defined "%" tokens), the format with a
    /// preview of the current time, and the time zone (blank: the machine's zone).
    /// </summary>
    internal class TimeFormatAndZoneControl : UserControl, ICustomConfigurationControl
    {
        private readonly AlarmClient m_GridControl;
        private readonly RadioButton m_NetFormat = new RadioButton { Text = ".NET format", Location = new Point(8, 8), AutoSize = true };
        private readonly RadioButton m_UserFormat = new RadioButton { Text = "User-defined format (%)", Location = new Point(160, 8), AutoSize = true };
        private readonly TextBox m_Format = new TextBox { Location = new Point(8, 36), Width = 300 };
        private readonly Label m_Preview = new Label { Location = new Point(8, 64), AutoSize = true };
        private readonly ComboBox m_TimeZone = new ComboBox { Location = new Point(8, 96), Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private bool m_HasErrors;

        public TimeFormatAndZoneControl(AlarmClient gridControl)
        {
            m_GridControl = gridControl;
            Controls.AddRange(new Control[] { m_NetFormat, m_UserFormat, m_Format, m_Preview, m_TimeZone });
            m_TimeZone.Items.Add("");
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
                m_TimeZone.Items.Add(zone.Id);
            m_NetFormat.CheckedChanged += delegate { ChangeKind(); };
            m_Format.TextChanged += delegate { Validate(); };
            Size = new Size(420, 140);
        }

        private TimeFormatType Kind
        {
            get { return m_NetFormat.Checked ? TimeFormatType.DotNet2 : TimeFormatType.UserDefined; }
        }

        private bool m_Loading;

        private void ChangeKind()
        {
            if (!m_Loading)
                m_Format.Text = ReformatTimeFormat(m_Format.Text, Kind);
        }

        /// <summary>The format written in the other kind: "%" tokens for a user-defined format, .NET patterns otherwise.</summary>
        public static string ReformatTimeFormat(string format, TimeFormatType type)
        {
            if (format == null)
                return format;
            if (type == TimeFormatType.UserDefined)
                return format.Contains("%") ? format : DateUtil.ConvertTimeToWWFormatString(format);
            return DateUtil.ConvertTimeToNETFormatString(format);
        }

        public void Initialize(ICustomConfigurationSite site)
        {
            Clear();
        }

        public void Clear()
        {
            m_Loading = true;
            m_UserFormat.Checked = m_GridControl.m_TimeFormatType == TimeFormatType.UserDefined;
            m_NetFormat.Checked = !m_UserFormat.Checked;
            m_Format.Text = m_GridControl.m_TimeFormat_Format;
            string zone = m_GridControl.TimeZone.m_TimeZone ?? "";
            if (!m_TimeZone.Items.Contains(zone))
                m_TimeZone.Items.Add(zone);
            m_TimeZone.SelectedItem = zone;
            m_Loading = false;
            Validate();
        }

        public void Cancel()
        {
        }

        public void Commit()
        {
            if (m_HasErrors)
                return;
            TimeFormatAndZoneEntity entity = new TimeFormatAndZoneEntity();
            entity.TimeFormatType = Kind;
            entity.TimeFormat = m_Format.Text;
            entity.TimeZone = m_TimeZone.SelectedItem as string ?? "";
            m_GridControl.TimeFormatAndZoneEntity = entity;
        }

        public bool HasErrors
        {
            get { return m_HasErrors; }
        }

        public void UpdateThemeColors()
        {
        }

        /// <summary>A format is valid when the current time can be written with it; the preview shows it.</summary>
        public new void Validate()
        {
            try
            {
                string format = Kind == TimeFormatType.UserDefined ? DateUtil.ConvertTimeToNETFormatString(m_Format.Text) : m_Format.Text;
                m_Preview.Text = DateUtil.GetLocalCurrentTime().ToString(format);
                m_HasErrors = m_Format.Text.Trim() == "";
            }
            catch (FormatException ex)
            {
                m_Preview.Text = ex.Message;
                m_HasErrors = true;
            }
        }
    }
}
