// Stands in for the graphics editor and viewer that host a client control (the alarm grid, 010). It reads the
// toolbox entry of the control assembly named at start, places the control on its window in design mode and
// initializes it with its site, shows the control's configuration pages, saves and loads the control in its binary
// form and as XML, undoes and redoes the control's edits, switches to run time (start-up, show, hide, shut-down),
// and calls the control's script methods, from a command line in its window or from a script file given at start
// (one command a line; "help" lists them).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ArchestrA.Visualization.GraphicLibraryPublic;
using Infragistics.Win.UltraWinGrid;

namespace GraphicsHost
{
    public class HostForm : Form
    {
        private const string Help =
            "toolbox | config | page NAME | field NAME|LABEL|[NAME]#N VALUE | click NAME [ROW COLUMN] | cell NAME ROW COLUMN VALUE | rightclick [ROW] | menu ITEM (a submenu's: PARENT > ITEM) | undo | redo\n" +
            "save FILE | load FILE (.xml: XML form, else binary) | runtime | design | hide | show | shutdown\n" +
            "owner NAME | set REFERENCE VALUE | wait MS | pause (script: until a line on standard input) | print rows|status|window|menu|xml|expressions|pages | quit\n" +
            "Object.Method ARGS (GridMgr, Ack, Shelve, Unshelve, Hide, Select, Toggle, Show, Favorite, TimeFormat)";

        private readonly Type controlType;
        private readonly IaaToolBoxItem toolboxItem;
        private readonly Expressions expressions;
        private HostSite site;
        private HostSite designSite;
        private Control control;
        private Control designControl;
        private readonly Panel canvas = new Panel();
        private readonly TextBox output = new TextBox();
        private readonly TextBox commandLine = new TextBox();
        private readonly Dictionary<string, object> scriptObjects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private ConfigurationDialog configDialog;
        private static readonly object consoleLock = new object();
        public int Errors;

        public HostForm(string assemblyFile)
        {
            Assembly assembly = Assembly.LoadFrom(assemblyFile);
            foreach (Type t in assembly.GetExportedTypes())
            {
                ToolboxItemAttribute entry = (ToolboxItemAttribute)Attribute.GetCustomAttribute(t, typeof(ToolboxItemAttribute));
                if (typeof(IWellKnownClientControl).IsAssignableFrom(t) && entry != null && entry.ToolboxItemType != null)
                {
                    controlType = t;
                    toolboxItem = (IaaToolBoxItem)Activator.CreateInstance(entry.ToolboxItemType);
                    break;
                }
            }
            if (controlType == null)
                throw new ArgumentException(assemblyFile + " offers no client control in a toolbox entry.");

            expressions = new Expressions(this);
            Text = "Graphics host - " + toolboxItem.DisplayName;
            ClientSize = new Size(1000, 700);

            ToolStrip toolbox = new ToolStrip();
            ToolStripButton entryButton = new ToolStripButton(toolboxItem.DisplayName, toolboxItem.EnabledImage);
            entryButton.ImageScaling = ToolStripItemImageScaling.None;
            entryButton.Click += delegate { Execute("toolbox"); };
            toolbox.Items.Add(entryButton);
            toolbox.Items.Add(new ToolStripSeparator());
            foreach (string command in new[] { "config", "undo", "redo", "runtime", "design" })
            {
                string c = command;
                toolbox.Items.Add(new ToolStripButton(c, null, delegate { Execute(c); }));
            }

            canvas.Dock = DockStyle.Fill;
            canvas.BackColor = Color.White;
            output.Dock = DockStyle.Bottom;
            output.Multiline = true;
            output.ReadOnly = true;
            output.ScrollBars = ScrollBars.Vertical;
            output.Height = 140;
            commandLine.Dock = DockStyle.Bottom;
            commandLine.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    string line = commandLine.Text;
                    commandLine.Text = "";
                    Print("> " + line);
                    Execute(line);
                }
            };
            Controls.Add(canvas);
            Controls.Add(output);
            Controls.Add(commandLine);
            Controls.Add(toolbox);
        }

        /// <summary>Writes a line to standard output and to the window's output box.</summary>
        public void Print(string text)
        {
            lock (consoleLock)
            {
                Console.Out.WriteLine(text);
                Console.Out.Flush();
            }
            try
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke((MethodInvoker)delegate { output.AppendText(text.Replace("\n", Environment.NewLine) + Environment.NewLine); });
            }
            catch (InvalidOperationException)
            {
                // The window has just closed.
            }
        }

        private IWellKnownClientControl Client { get { return (IWellKnownClientControl)control; } }

        private Control NewControl(HostSite controlSite)
        {
            Control c = (Control)Activator.CreateInstance(controlType);
            ((IWellKnownClientControl)c).Initialize(controlSite);
            return c;
        }

        /// <summary>Places a new control from the toolbox on the window (design mode).</summary>
        public void Place()
        {
            if (control != null)
                throw new InvalidOperationException("the control is already placed");
            site = designSite = new HostSite(expressions);
            Show(NewControl(site));
        }

        private void Show(Control c)
        {
            control = c;
            scriptObjects.Clear();
            control.Dock = DockStyle.Fill;
            canvas.Controls.Add(control);
        }

        private void Remove()
        {
            canvas.Controls.Remove(control);
            control = null;
        }

        public void Save(string file)
        {
            if (Path.GetExtension(file).ToLowerInvariant() == ".xml")
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Graphic");
                doc.AppendChild(root);
                Client.Save(doc, root);
                doc.Save(file);
            }
            else
                File.WriteAllBytes(file, SaveBinary());
        }

        private byte[] SaveBinary()
        {
            MemoryStream stream = new MemoryStream();
            HostBinaryWriter writer = new HostBinaryWriter(stream);
            Client.Save(writer);
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>Opens a saved control in the editor: a new control, initialized, then loaded from the file.</summary>
        public void Load(string file)
        {
            if (!site.Design)
                throw new InvalidOperationException("load opens a graphic in the editor (run 'design' first)");
            Control old = control;
            Remove();
            old.Dispose();
            designSite.Undo.Clear();
            Control c = NewControl(site);
            if (Path.GetExtension(file).ToLowerInvariant() == ".xml")
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                ((IWellKnownClientControl)c).Load(doc.DocumentElement);
            }
            else
                using (FileStream stream = File.OpenRead(file))
                    ((IWellKnownClientControl)c).Load(new HostBinaryReader(stream));
            Show(c);
        }

        /// <summary>The viewer: the control as saved, loaded into a new control at run time, started and shown.</summary>
        public void Runtime()
        {
            if (!site.Design)
                return;
            byte[] saved = SaveBinary();
            designControl = control;
            Remove();
            site = new HostSite(expressions) { Design = false };
            Control c = NewControl(site);
            ((IWellKnownClientControl)c).Load(new HostBinaryReader(new MemoryStream(saved)));
            Show(c);
            ((IRuntimeEvents)c).OnStartup();
            ((IRuntimeEvents)c).OnShow();
        }

        public void Design()
        {
            if (site.Design)
                return;
            StopRuntime();
            site = designSite;
            Show(designControl);
        }

        private void StopRuntime()
        {
            Control c = control;
            ((IRuntimeEvents)c).OnHide();
            ((IRuntimeEvents)c).OnShutDown();
            Remove();
            c.Dispose();
        }

        /// <summary>Closes the graphic: at run time the control is hidden and shut down; the editor drops its undo steps.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (control != null && !site.Design)
                StopRuntime();
            if (designSite != null)
                designSite.Undo.Clear();
            base.OnFormClosing(e);
        }

        /// <summary>Closes the open dialogs, then the window (after the dialogs' loops have ended).</summary>
        public void Quit()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f != this && f.Modal)
                    f.Close();
            BeginInvoke((MethodInvoker)Close);
        }

        #region Commands

        /// <summary>Runs one command line; an error is printed, not thrown.</summary>
        public void Execute(string line)
        {
            try
            {
                List<string> words = Split(line);
                if (words.Count == 0 || words[0].StartsWith("#"))
                    return;
                Run(words[0], words.Skip(1).ToList());
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Errors++;
                Print("error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }

        private void Run(string command, List<string> args)
        {
            switch (command.ToLowerInvariant())
            {
                case "help":
                    Print(Help);
                    return;
                case "toolbox":
                    Print("toolbox: " + toolboxItem.DisplayName + ", enabled image " + SizeOf(toolboxItem.EnabledImage)
                        + ", disabled image " + SizeOf(toolboxItem.DisabledImage));
                    return;
                case "config":
                    using (configDialog = new ConfigurationDialog(Client, site.Undo, Print))
                    {
                        configDialog.ShowDialog(this);
                    }
                    configDialog = null;
                    return;
                case "page":
                    if (configDialog == null || !configDialog.ShowPage(args[0]))
                        throw new ArgumentException("no configuration page '" + args[0] + "'");
                    return;
                case "field":
                    SetField(FindControl(TopWindow(), args[0]), args[1]);
                    return;
                case "click":
                    if (args.Count == 3)
                        ClickCell((DataGridView)FindControl(TopWindow(), args[0]), int.Parse(args[1]), int.Parse(args[2]));
                    else
                        Click(args[0]);
                    return;
                case "cell":
                    SetCell((DataGridView)FindControl(TopWindow(), args[0]), args[1], int.Parse(args[2]), args[3]);
                    return;
                case "rightclick":
                    RightClick(args.Count > 0 ? int.Parse(args[0]) : 0);
                    return;
                case "menu":
                    ChooseMenuItem(args[0]);
                    return;
                case "undo":
                    Print("undo: " + (site.Undo.DoUndo() ?? "nothing to undo"));
                    return;
                case "redo":
                    Print("redo: " + (site.Undo.DoRedo() ?? "nothing to redo"));
                    return;
                case "save":
                    Save(args[0]);
                    Print("saved " + args[0]);
                    return;
                case "load":
                    Load(args[0]);
                    Print("loaded " + args[0]);
                    return;
                case "runtime":
                    Runtime();
                    return;
                case "design":
                    Design();
                    return;
                case "hide":
                    ((IRuntimeEvents)control).OnHide();
                    return;
                case "show":
                    ((IRuntimeEvents)control).OnShow();
                    return;
                case "shutdown":
                    ((IRuntimeEvents)control).OnShutDown();
                    return;
                case "owner":
                    expressions.SetOwner(args[0]);
                    ((IRuntimeEvents)control).OnOwningObjectChange(args[0]);
                    return;
                case "set":
                    expressions.Set(args[0], args[1]);
                    return;
                case "wait":
                    Pump(int.Parse(args[0]));
                    return;
                case "print":
                    PrintState(args[0].ToLowerInvariant());
                    return;
                case "quit":
                    Quit();
                    return;
            }
            int dot = command.IndexOf('.');
            if (dot <= 0)
                throw new ArgumentException("unknown command '" + command + "' (help lists them)");
            CallScript(command.Substring(0, dot), command.Substring(dot + 1), args);
        }

        private static string SizeOf(Image image)
        {
            return image == null ? "none" : image.Width + "x" + image.Height;
        }

        /// <summary>Words and "quoted strings" ("" inside a quoted string is one quote).</summary>
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                StringBuilder word = new StringBuilder();
                if (line[i] == '"')
                {
                    for (i++; i < line.Length; i++)
                    {
                        if (line[i] == '"' && i + 1 < line.Length && line[i + 1] == '"') { word.Append('"'); i++; }
                        else if (line[i] == '"') { i++; break; }
                        else word.Append(line[i]);
                    }
                }
                else
                    while (i < line.Length && !char.IsWhiteSpace(line[i]))
                        word.Append(line[i++]);
                words.Add(word.ToString());
            }
            return words;
        }

        private static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The script objects: GridMgr is the control's grid manager; another name is the control's method class of
        /// that name (in the Methods namespace beside the control), made over the grid manager.
        /// </summary>
        private void CallScript(string objectName, string methodName, List<string> args)
        {
            object target;
            if (!scriptObjects.TryGetValue(objectName, out target))
            {
                PropertyInfo manager = controlType.GetProperty("GridManager", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                object gridMgr = manager.GetValue(control, null);
                if (string.Equals(objectName, "GridMgr", StringComparison.OrdinalIgnoreCase))
                    target = gridMgr;
                else
                {
                    Type methods = controlType.Assembly.GetType(controlType.Namespace + ".Methods." + objectName, false, true);
                    if (methods == null)
                        throw new ArgumentException("no script object '" + objectName + "'");
                    target = Activator.CreateInstance(methods, gridMgr);
                }
                scriptObjects[objectName] = target;
            }
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
            if (method == null)
                throw new ArgumentException("no method " + objectName + "." + methodName + " with " + args.Count + " arguments");
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                Type type = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType;
                values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, System.Globalization.CultureInfo.InvariantCulture);
            }
            object result = method.Invoke(target, values);
            if (method.ReturnType != typeof(void))
                Print(objectName + "." + method.Name + " = " + Convert.ToString(result));
            for (int i = 0; i < parameters.Length; i++)
                if (parameters[i].ParameterType.IsByRef)
                    Print(parameters[i].Name + " = " + Convert.ToString(values[i]));
        }

        #endregion

        #region Windows and fields

        /// <summary>The window the user works in: the last modal window opened, else the host's.</summary>
        private Form TopWindow()
        {
            Form top = this;
            foreach (Form f in Application.OpenForms)
                if (f != this && f.Visible && f.Modal)
                    top = f;
            return top;
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                    yield return child;
            }
        }

        /// <summary>
        /// A visible field of the window by its name, its text (buttons, check boxes), or the text of the label
        /// before it on the same line; "#n" is the n-th text or list field of the window, and "NAME#n" the n-th
        /// field of that name (from the top left).
        /// </summary>
        private static Control FindControl(Control window, string name)
        {
            int n = 1;
            int hash = name.LastIndexOf('#');
            if (hash >= 0 && hash < name.Length - 1 && name.Substring(hash + 1).All(char.IsDigit))
            {
                n = int.Parse(name.Substring(hash + 1));
                name = name.Substring(0, hash);
            }
            List<Control> shown = All(window).Where(c => c.Visible && c.Parent.Visible)
                .OrderBy(c => c.PointToScreen(Point.Empty).Y).ThenBy(c => c.PointToScreen(Point.Empty).X).ToList();
            List<Control> found;
            if (name.Length == 0)
                found = shown.Where(c => c is TextBoxBase || c is ComboBox || c is NumericUpDown).ToList();
            else
            {
                found = shown.Where(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (found.Count == 0)
                    found = shown.Where(c => !(c is Label) && !(c is TextBoxBase) && string.Equals(c.Text.Replace("&", ""), name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (found.Count == 0)
                    foreach (Control label in shown.Where(c => c is Label && string.Equals(c.Text.Replace("&", "").TrimEnd(':', ' '), name, StringComparison.OrdinalIgnoreCase)))
                    {
                        Control field = shown.Where(c => !(c is Label) && c.Parent == label.Parent && c.Left > label.Left && Math.Abs(c.Top - label.Top) < 8)
                            .OrderBy(c => c.Left).FirstOrDefault();
                        if (field != null)
                            found.Add(field);
                    }
            }
            if (found.Count < n)
                throw new ArgumentException("no field '" + name + (n > 1 ? "#" + n : "") + "' on " + window.Text);
            return found[n - 1];
        }

        /// <summary>Types or picks a value: text, check, list item (by text or number), number, or a colour box's colour.</summary>
        private static void SetField(Control c, string value)
        {
            if (c is CheckBox)
                ((CheckBox)c).Checked = bool.Parse(value);
            else if (c is RadioButton)
                ((RadioButton)c).Checked = bool.Parse(value);
            else if (c is ComboBox)
            {
                ComboBox box = (ComboBox)c;
                int index = box.FindStringExact(value);
                if (index < 0 && box.DropDownStyle == ComboBoxStyle.DropDownList)
                    index = int.Parse(value);
                if (index >= 0)
                    box.SelectedIndex = index;
                else
                    box.Text = value;
            }
            else if (c is ListBox)
            {
                ListBox box = (ListBox)c;
                box.SelectedIndex = box.FindStringExact(value);
            }
            else if (c is DataGridView)
            {
                // The row whose first column reads the value.
                DataGridView grid = (DataGridView)c;
                foreach (DataGridViewRow row in grid.Rows)
                    if (Convert.ToString(row.Cells[0].FormattedValue) == value)
                    {
                        grid.CurrentCell = row.Cells[0];
                        row.Selected = true;
                    }
            }
            else if (c is ListView)
            {
                // The item whose first column reads the value.
                ListView list = (ListView)c;
                foreach (ListViewItem item in list.Items)
                    item.Selected = item.Text == value;
            }
            else if (c is NumericUpDown)
                ((NumericUpDown)c).Value = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            else if (c is ButtonBase)
                c.BackColor = ColorTranslator.FromHtml(value);
            else
            {
                c.Focus();
                c.Text = value;
            }
            // The page reads some fields when the user leaves them.
            MethodInfo leave = typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic);
            leave.Invoke(c, new object[] { EventArgs.Empty });
            MethodInfo validated = typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic);
            validated.Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>Clicks a button (or a menu item of the window) by name or text.</summary>
        private void Click(string name)
        {
            Form window = TopWindow();
            foreach (Control c in All(window))
            {
                ToolStrip strip = c as ToolStrip;
                if (strip != null && c.Visible)
                    foreach (ToolStripItem item in strip.Items)
                        if (item.Visible && (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(item.Text.Replace("&", ""), name, StringComparison.OrdinalIgnoreCase)))
                        {
                            item.PerformClick();
                            return;
                        }
            }
            Control target = FindControl(window, name);
            if (target is Button)
                ((Button)target).PerformClick();
            else
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { EventArgs.Empty });
        }

        /// <summary>Types or ticks a value in a cell of a table; the row by its number or by a text one of its cells shows.</summary>
        private static void SetCell(DataGridView grid, string row, int column, string value)
        {
            int index;
            DataGridViewRow target = int.TryParse(row, out index) ? grid.Rows[index]
                : grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells.Cast<DataGridViewCell>().Any(c => Convert.ToString(c.FormattedValue) == row));
            DataGridViewCell cell = target.Cells[column];
            grid.CurrentCell = cell;
            cell.Value = cell.Value is string || cell.ValueType == null || cell.ValueType == typeof(object) ? value
                : Convert.ChangeType(value, cell.ValueType, System.Globalization.CultureInfo.InvariantCulture);
            grid.EndEdit();
        }

        /// <summary>A click of the left mouse button in the middle of a cell of a table, once the cell is scrolled into
        /// view: the table takes the focus, a button cell runs its action, a check box cell is ticked or cleared.</summary>
        private static void ClickCell(DataGridView grid, int row, int column)
        {
            grid.Focus();
            grid.CurrentCell = grid.Rows[row].Cells[column];
            Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
        }

        private UltraGridBase Grid(Control parent)
        {
            return All(parent).OfType<UltraGridBase>().FirstOrDefault();
        }

        /// <summary>A click of the right mouse button on a row of the control's grid (its first row when it has none).</summary>
        private void RightClick(int row)
        {
            UltraGridBase grid = Grid(control);
            RowScrollRegion region = grid.ActiveRowScrollRegion;
            int y = 30 + grid.DisplayLayout.Bands[0].Header.Height;
            if (grid.Rows.Count > row)
                y = 30 + grid.DisplayLayout.Bands[0].Header.Height + row * grid.Rows[row].Height;
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Right, 1, 40, y, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
        }

        /// <summary>The context menu the control shows now.</summary>
        private ToolStripDropDown OpenMenu()
        {
            for (Type t = control.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ToolStripDropDown menu = f.GetValue(control) as ToolStripDropDown;
                    if (menu != null && menu.Visible)
                        return menu;
                }
            throw new InvalidOperationException("no context menu is open");
        }

        private void ChooseMenuItem(string text)
        {
            ToolStripDropDown menu = OpenMenu();
            foreach (KeyValuePair<string, ToolStripItem> item in MenuItems(menu.Items, ""))
                if (string.Equals(item.Key, text, StringComparison.OrdinalIgnoreCase))
                {
                    if (!item.Value.Enabled)
                        throw new InvalidOperationException("menu item '" + text + "' is disabled");
                    menu.Close();
                    item.Value.PerformClick();
                    return;
                }
            throw new ArgumentException("no menu item '" + text + "'");
        }

        /// <summary>The items of a menu by their texts, a submenu's items after their parent's ("Parent > Item").</summary>
        private static IEnumerable<KeyValuePair<string, ToolStripItem>> MenuItems(ToolStripItemCollection items, string parent)
        {
            foreach (ToolStripItem item in items)
                if (item.Available && !(item is ToolStripSeparator))
                {
                    string text = parent + item.Text.Replace("&", "");
                    yield return new KeyValuePair<string, ToolStripItem>(text, item);
                    if (item is ToolStripMenuItem)
                        foreach (KeyValuePair<string, ToolStripItem> sub in MenuItems(((ToolStripMenuItem)item).DropDownItems, text + " > "))
                            yield return sub;
                }
        }

        #endregion

        #region Print

        private void PrintState(string what)
        {
            switch (what)
            {
                case "rows":
                    PrintRows(Grid(control));
                    return;
                case "status":
                    foreach (StatusStrip strip in All(control).OfType<StatusStrip>())
                        Print("status: " + string.Join(" | ", strip.Items.Cast<ToolStripItem>()
                            .Select(i => i.Text.Length > 0 ? i.Text : i.ToolTipText).Where(t => !string.IsNullOrEmpty(t)).ToArray()));
                    return;
                case "window":
                    PrintWindow(TopWindow());
                    return;
                case "menu":
                    foreach (KeyValuePair<string, ToolStripItem> item in MenuItems(OpenMenu().Items, ""))
                        Print("menu: " + item.Key + (item.Value.Enabled ? "" : " (disabled)"));
                    return;
                case "xml":
                    XmlDocument doc = new XmlDocument();
                    XmlElement root = doc.CreateElement("Graphic");
                    doc.AppendChild(root);
                    Client.Save(doc, root);
                    Print(root.InnerXml);
                    return;
                case "expressions":
                    foreach (string e in expressions.Describe())
                        Print("expression: " + e);
                    return;
                case "pages":
                    foreach (ICustomConfigurationData page in Client.CustomConfigurations)
                        Print("page: " + page.DisplayName + " - " + page.Description + " (icons " + SizeOf(page.SmallIcon) + ", " + SizeOf(page.LargeIcon) + ")");
                    return;
            }
            throw new ArgumentException("print rows|status|window|menu|xml|expressions|pages");
        }

        private static string ColorName(Color c)
        {
            return c.IsEmpty ? "default" : "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>The grid's columns in the order shown (with the sort), then each row with its colours and cells.</summary>
        private void PrintRows(UltraGridBase grid)
        {
            UltraGridBand band = grid.DisplayLayout.Bands[0];
            List<UltraGridColumn> columns = new List<UltraGridColumn>();
            for (int i = 0; i < band.Columns.Count; i++)
                if (!band.Columns[i].Hidden)
                    columns.Add(band.Columns[i]);
            columns.Sort((a, b) => a.Header.VisiblePosition.CompareTo(b.Header.VisiblePosition));
            Print("columns: " + string.Join(" | ", columns.Select(c => c.Header.Caption).ToArray()));
            List<string> sort = new List<string>();
            for (int i = 0; i < band.SortedColumns.Count; i++)
                sort.Add(band.SortedColumns[i].Key + " " + band.SortedColumns[i].SortIndicator);
            Print("sort: " + string.Join(", ", sort.ToArray()));
            foreach (UltraGridRow row in grid.Rows)
            {
                Print("row " + row.Index + (row.Selected ? " selected" : "") + " " + ColorName(row.Appearance.BackColor) + "/"
                    + ColorName(row.Appearance.ForeColor) + ": " + string.Join(" | ", columns.Select(c => row.Cells[c.Key].Text).ToArray()));
            }
            Print("rows: " + grid.Rows.Count);
        }

        /// <summary>The window's title and what it shows: texts, fields, lists and grids.</summary>
        private void PrintWindow(Form window)
        {
            Print("window: " + window.Text);
            // Mono's message box draws its text itself.
            FieldInfo message = window.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (message != null)
                Print("text: " + message.GetValue(window));
            foreach (Control c in All(window))
            {
                if (!c.Visible || (c.Parent != null && !c.Parent.Visible) || c == output || c == commandLine)
                    continue;
                string cut = CutOff(c) ? " (cut off)" : "";
                if (c is Label && c.Text.Length > 0)
                    Print("text: " + c.Text + cut);
                else if (c is TextBoxBase || c is ComboBox || c is NumericUpDown)
                    Print("field: " + c.Name + " = " + (c is TextBox && ((TextBox)c).PasswordChar != '\0' ? new string(((TextBox)c).PasswordChar, c.Text.Length) : c.Text) + cut);
                else if (c is CheckBox || c is RadioButton)
                    Print("check: " + c.Text + " = " + (c is CheckBox ? ((CheckBox)c).Checked : ((RadioButton)c).Checked) + cut);
                else if (c is ListBox)
                    foreach (object item in ((ListBox)c).Items)
                        Print("item: " + ((ListBox)c).GetItemText(item));
                else if (c is ListView)
                    foreach (ListViewItem item in ((ListView)c).Items)
                        Print("item: " + c.Name + ": " + string.Join(" | ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()));
                else if (c is DataGridView)
                {
                    DataGridView grid = (DataGridView)c;
                    // The columns seen whole from the left, beside the rows' headers and left of a vertical scroll bar.
                    List<DataGridViewColumn> shown = grid.Columns.Cast<DataGridViewColumn>().Where(col => col.Visible).OrderBy(col => col.DisplayIndex).ToList();
                    int right = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0, seen = 0;
                    int width = grid.ClientSize.Width - grid.Controls.OfType<VScrollBar>().Where(v => v.Visible).Sum(v => v.Width);
                    foreach (DataGridViewColumn col in shown)
                        if ((right += col.Width) <= width)
                            seen++;
                    Print("table: " + c.Name + " (" + string.Join(" | ", shown.Select(col => col.HeaderText).ToArray()) + "), " + seen + " of " + shown.Count + " columns seen whole" + cut);
                    foreach (DataGridViewRow row in ((DataGridView)c).Rows)
                        Print("item: " + string.Join(" | ", row.Cells.Cast<DataGridViewCell>().Select(s => Convert.ToString(s.FormattedValue)).ToArray()));
                }
                else if (c is UltraGridBase)
                    PrintRows((UltraGridBase)c);
                else if (c is Button)
                    Print("button: " + c.Text.Replace("&", "") + (c.Enabled ? "" : " (disabled)") + cut);
            }
        }

        /// <summary>A control that a parent shows only in part or not at all; a scrolling parent reaches all of it.</summary>
        private static bool CutOff(Control c)
        {
            Rectangle r = c.Parent.RectangleToScreen(c.Bounds);
            for (Control p = c.Parent; p != null && !(p is Form) && !(p is ScrollableControl && ((ScrollableControl)p).AutoScroll); p = p.Parent)
                if (!p.RectangleToScreen(p.ClientRectangle).Contains(r))
                    return true;
            return false;
        }

        #endregion

        /// <summary>
        /// Runs the script's commands one after the other from a thread of its own, each on the window's thread. A
        /// command that opens a modal window (a dialog, a message box) does not end until the window closes: the
        /// next commands then work in that window.
        /// </summary>
        public void RunScript(string file)
        {
            string[] lines = File.ReadAllLines(file);
            Thread runner = new Thread(delegate ()
            {
                foreach (string raw in lines)
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    Print("> " + line);
                    if (line.StartsWith("wait ", StringComparison.OrdinalIgnoreCase))
                    {
                        Thread.Sleep(int.Parse(line.Substring(5).Trim()));
                        continue;
                    }
                    if (line.Equals("pause", StringComparison.OrdinalIgnoreCase))
                    {
                        // Goes on when a line comes on standard input (the user, or a program that changed something meanwhile).
                        Console.In.ReadLine();
                        continue;
                    }
                    IAsyncResult done = BeginInvoke((Action<string>)Execute, line);
                    while (!done.IsCompleted)
                    {
                        // The window's thread takes other work while the command has not ended: the command waits
                        // in a window's loop (a dialog or message box the user answers).
                        Thread.Sleep(100);
                        IAsyncResult probe = BeginInvoke((MethodInvoker)delegate { });
                        while (!probe.IsCompleted && !done.IsCompleted)
                            Thread.Sleep(20);
                        if (!done.IsCompleted)
                            break;
                    }
                    if (IsDisposed)
                        return;
                }
                BeginInvoke((MethodInvoker)Quit);
            });
            runner.IsBackground = true;
            Shown += delegate { runner.Start(); };
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: GraphicsHost.exe control.dll [script]");
                return 2;
            }
            string assembly = args[0];
            if (!File.Exists(assembly))
                assembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0]);
            Application.EnableVisualStyles();
            HostForm host = new HostForm(Path.GetFullPath(assembly));
            host.Place();
            if (args.Length == 2)
                host.RunScript(args[1]);
            Application.Run(host);
            return host.Errors == 0 ? 0 : 1;
        }
    }
}
