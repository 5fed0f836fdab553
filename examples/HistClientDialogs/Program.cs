using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ArchestrA.HistClient.UI;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using GraphicsHost;

namespace HistClientDialogs
{
    /// <summary>
    /// Example of the historian client dialogs. Usage: HistClientDialogs serverlist.xml [servers | pen tag min max].
    /// The server list is the trend's saved form, one &lt;Server Name="…"&gt; element per server under the root
    /// (RTTServer.Load), with the server's web address in its BaseURLAddress attribute. Without a command a window
    /// opens on the list: the connection dialog, the tag browser, and the notices of an error and of a lost
    /// connection, each on the selected server; what they return is printed. "servers" saves each server as XML
    /// and in binary and reads it back; "pen" makes a pen of that tag and limits, saves and reads it back both
    /// ways and validates it.
    /// </summary>
    static class Program
    {
        static TrendClient s_trend = new TrendClient();

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: HistClientDialogs serverlist.xml [servers | pen tag min max]");
                return 2;
            }
            try
            {
                LoadServers(args[0]);
                if (args.Length > 1 && args[1] == "servers")
                    return SaveServers();
                if (args.Length > 4 && args[1] == "pen")
                    return Pen(args[2], args[3], args[4]);
                Application.Run(new MainForm());
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                return 1;
            }
        }

        static void LoadServers(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement element in doc.DocumentElement.SelectNodes("Server"))
            {
                RTTServer server = new RTTServer(element.GetAttribute("Name"));
                server.Load(element);
                if (element.HasAttribute("BaseURLAddress"))
                    server.BaseURLAddress = element.GetAttribute("BaseURLAddress");
                s_trend.Servers.AddServer(server);
            }
        }

        public static string Describe(IServerInterface s)
        {
            return s.Name + ": type=" + s.ServerType + " trusted=" + s.TrustedConnection + " login=" + s.LoginID
                + " password=" + s.Password + " remember=" + s.RetainPassword + " timeout=" + s.LoginTimeout
                + " query=" + s.QueryTimeout + " domain=" + s.Domain + " http=" + s.UseHttp + " url=" + s.BaseURLAddress
                + " unc=" + s.UNCPath;
        }

        static int SaveServers()
        {
            foreach (RTTServer server in s_trend.Servers.Items)
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("Servers"));
                server.Save(doc, doc.DocumentElement);
                Console.WriteLine("XML: " + doc.OuterXml);
                XmlElement element = (XmlElement)doc.DocumentElement.FirstChild;
                RTTServer fromXml = new RTTServer(element.GetAttribute("Name"));
                fromXml.Load(element);
                Console.WriteLine("From XML: " + Describe(fromXml));

                MemoryStream stream = new MemoryStream();
                server.Save(new HostBinaryWriter(stream));
                stream.Position = 0;
                HostBinaryReader reader = new HostBinaryReader(stream);
                RTTServer fromBinary = new RTTServer(reader.ReadString());
                fromBinary.Load(reader);
                Console.WriteLine("From binary: " + Describe(fromBinary));
            }
            return 0;
        }

        static string Describe(aaPenItem pen)
        {
            return "name=" + pen.PenName + " tag=" + pen.Expression + " min=" + pen.MinimumLimitStr + " max=" + pen.MaximumLimitStr
                + " description=" + pen.TagDescriptionStr + " units=" + pen.TagUnitsStr + " color=" + pen.PenColor.ToArgb().ToString("X8")
                + " show=" + pen.Show + " style=" + pen.PenStyle.Width + "/" + pen.PenStyle.Style + "/" + pen.PenStyle.Type + "/" + pen.PenStyle.RetrievalMode
                + " server=" + pen.HistServerType;
        }

        static int Pen(string tag, string min, string max)
        {
            HostExpressionCreator creator = new HostExpressionCreator();
            aaPenItem pen = new aaPenItem(creator, null, 1);
            pen.PenName = tag;
            pen.Expression = tag;
            pen.MinimumLimitStr = min;
            pen.MaximumLimitStr = max;
            pen.TagUnitsStr = "Units";
            Console.WriteLine("Pen: " + Describe(pen));

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("Pens"));
            pen.Save(doc, doc.DocumentElement);
            Console.WriteLine("XML: " + doc.OuterXml);
            aaPenItem fromXml = new aaPenItem(creator, null, 2);
            fromXml.Load(doc.DocumentElement.FirstChild);
            Console.WriteLine("From XML: " + Describe(fromXml));

            MemoryStream stream = new MemoryStream();
            pen.Save(new HostBinaryWriter(stream));
            stream.Position = 0;
            aaPenItem fromBinary = new aaPenItem(creator, null, 2);
            fromBinary.Load(new HostBinaryReader(stream));
            Console.WriteLine("From binary: " + Describe(fromBinary));

            pen.Validate(null);
            Console.WriteLine("Valid: " + !pen.HasErrors);
            return 0;
        }

        /// <summary>The example's window: the server list and a button for each dialog.</summary>
        class MainForm : Form
        {
            readonly ListBox m_servers = new ListBox();

            public MainForm()
            {
                Text = "Historian Client Dialogs";
                ClientSize = new Size(420, 200);
                StartPosition = FormStartPosition.CenterScreen;
                m_servers.SetBounds(8, 8, 200, 184);
                foreach (IServerInterface server in s_trend.Servers.Items)
                    m_servers.Items.Add(server.Name);
                if (m_servers.Items.Count > 0)
                    m_servers.SelectedIndex = 0;
                Controls.Add(m_servers);
                AddButton("Connection...", 8, Connection);
                AddButton("Browse Tags...", 44, Browse);
                AddButton("Notify Error", 80, NotifyError);
                AddButton("Notify Lost Connection", 116, NotifyLost);
                Shown += delegate { Print("Ready: " + s_trend.Servers.Count + " servers"); };
            }

            void AddButton(string text, int y, EventHandler click)
            {
                Button button = new Button();
                button.Text = text;
                button.SetBounds(216, y, 196, 28);
                button.Click += click;
                Controls.Add(button);
            }

            IServerInterface Server
            {
                get { return s_trend.Servers.ItemByIndex(Math.Max(0, m_servers.SelectedIndex)); }
            }

            static void Print(string line)
            {
                Console.WriteLine(line);
                Console.Out.Flush();
            }

            /// <summary>OK writes the dialog's values into the server, Cancel keeps them.</summary>
            void Connection(object sender, EventArgs e)
            {
                IServerInterface server = Server;
                using (aaServerConnectionForm form = new aaServerConnectionForm(false))
                {
                    form.Server = server;
                    DialogResult result = form.ShowDialog(this);
                    if (result == DialogResult.OK)
                        form.ServerConnectionControl.CopyTo(server);
                    Print("Connection " + result + ": " + Describe(server));
                }
            }

            void Browse(object sender, EventArgs e)
            {
                using (TagBrowserForm form = new TagBrowserForm(s_trend))
                {
                    DialogResult result = form.ShowDialog(this);
                    Print("Browse " + result + ": tag=" + form.SelectedTagName + " server=" + form.SelectedServerName
                        + " type=" + form.HistServerType + " unc=" + form.Uncpath);
                    form.UnsubscribeEvents();
                }
            }

            void NotifyError(object sender, EventArgs e)
            {
                object data = null;
                bool handled = aaServerNotifications.NotifyUser(this, Server, aaUserNotification.None, "The historian returned an error.", ref data);
                Print("Notify error: " + handled);
            }

            /// <summary>The notice, then the connection dialog; OK gives a new server object with the dialog's values.</summary>
            void NotifyLost(object sender, EventArgs e)
            {
                object data = null;
                bool confirmed = aaServerNotifications.NotifyUser(this, Server, aaUserNotification.ConnectionDown, "The connection to the historian was lost.", ref data);
                IServerInterface server = data as IServerInterface;
                Print("Notify connection down: " + confirmed + (server == null ? " no new server" : " new server " + Describe(server)));
            }
        }
    }
}
