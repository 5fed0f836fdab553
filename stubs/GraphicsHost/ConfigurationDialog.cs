// Stands in for the graphics editor's configuration dialog of a client control: the control's configuration pages
// (CustomConfigurations) in a list, the chosen page beside it, OK (every opened page validated, then committed)
// and Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArchestrA.Visualization.GraphicLibraryPublic;

namespace GraphicsHost
{
    public class ConfigurationDialog : Form, ICustomConfigurationSite
    {
        private readonly ICustomConfigurationData[] pages;
        private readonly ICustomConfigurationControl[] controls;
        private readonly Image[] icons, errorIcons;
        private readonly ListBox list = new ListBox();
        private readonly Panel panel = new Panel();
        private readonly Label description = new Label();
        private readonly Label errors = new Label();
        private readonly UndoRedoService undo;
        private readonly Action<string> print;

        public ConfigurationDialog(IWellKnownClientControl control, UndoRedoService undo, Action<string> print)
        {
            this.undo = undo;
            this.print = print;
            pages = control.CustomConfigurations;
            controls = new ICustomConfigurationControl[pages.Length];
            icons = pages.Select(p => p.SmallIcon).ToArray();
            errorIcons = pages.Select(p => p.SmallIcon_Error).ToArray();
            Text = "Configuration";
            ClientSize = new Size(760, 560);
            StartPosition = FormStartPosition.CenterParent;

            list.Dock = DockStyle.Left;
            list.Width = 180;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.ItemHeight = 20;
            list.DrawItem += DrawPage;
            foreach (ICustomConfigurationData page in pages)
                list.Items.Add(page.DisplayName);
            list.SelectedIndexChanged += delegate { ShowPage(list.SelectedIndex); };

            description.Dock = DockStyle.Top;
            description.Height = 36;
            errors.Dock = DockStyle.Bottom;
            errors.ForeColor = Color.Red;
            errors.Height = 20;
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.None };
            ok.Click += delegate { Ok(); };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.Click += delegate { CancelPages(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            CancelButton = cancel;

            Controls.Add(panel);
            Controls.Add(description);
            Controls.Add(errors);
            Controls.Add(list);
            Controls.Add(buttons);
            if (pages.Length > 0)
                list.SelectedIndex = 0;
        }

        /// <summary>Each page with its small icon, the error icon where its last check failed.</summary>
        private void DrawPage(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            e.DrawBackground();
            ICustomConfigurationControl c = controls[e.Index];
            Image icon = c != null && c.HasErrors ? errorIcons[e.Index] : icons[e.Index];
            if (icon != null)
                e.Graphics.DrawImage(icon, e.Bounds.X + 2, e.Bounds.Y + 2, 16, 16);
            TextRenderer.DrawText(e.Graphics, pages[e.Index].DisplayName, e.Font, new Point(e.Bounds.X + 22, e.Bounds.Y + 3), e.ForeColor);
        }

        /// <summary>A page's error state changed: its icon is drawn again.</summary>
        public void ErrorStateChanged()
        {
            list.Invalidate();
        }

        /// <summary>Shows a page, by its index or its name; the page's control is made and initialized when first shown.</summary>
        public void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Length)
                return;
            if (controls[index] == null)
            {
                controls[index] = pages[index].Control;
                Control c = (Control)controls[index];
                c.Location = new Point(4, 4);
                c.Visible = false;
                panel.Controls.Add(c);
                controls[index].Initialize(this);
            }
            foreach (Control c in panel.Controls)
                c.Visible = c == (Control)controls[index];
            description.Text = pages[index].Description;
            if (list.SelectedIndex != index)
                list.SelectedIndex = index;
        }

        public bool ShowPage(string name)
        {
            for (int i = 0; i < pages.Length; i++)
                if (string.Equals(pages[i].DisplayName, name, StringComparison.OrdinalIgnoreCase))
                {
                    ShowPage(i);
                    return true;
                }
            return false;
        }

        /// <summary>Every opened page is checked; with no errors every opened page commits (one undo step), else the first page in error is shown.</summary>
        private void Ok()
        {
            List<string> failed = new List<string>();
            int first = -1;
            for (int i = 0; i < controls.Length; i++)
            {
                if (controls[i] == null)
                    continue;
                controls[i].Validate();
                if (controls[i].HasErrors)
                {
                    failed.Add(pages[i].DisplayName);
                    if (first < 0)
                        first = i;
                }
            }
            list.Invalidate();
            if (failed.Count > 0)
            {
                errors.Text = "Errors on: " + string.Join(", ", failed.ToArray());
                print("configuration: errors on " + string.Join(", ", failed.ToArray()));
                ShowPage(first);
                return;
            }
            undo.BeginStep();
            try
            {
                foreach (ICustomConfigurationControl c in controls)
                    if (c != null)
                        c.Commit();
            }
            finally
            {
                undo.EndStep();
            }
            print("configuration: committed");
            DialogResult = DialogResult.OK;
        }

        private void CancelPages()
        {
            foreach (ICustomConfigurationControl c in controls)
                if (c != null)
                    c.Cancel();
            print("configuration: cancelled");
        }
    }
}
