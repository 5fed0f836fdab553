using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using IWWPluginInterfaces;

namespace Configurator
{
    /// <summary>
    /// The main window: the products and their features with each feature's status, the Configure and Messages
    /// buttons and the status list fed by the plug-ins' log messages.
    /// </summary>
    public partial class Configurator : Form
    {
        private delegate void PluginCall();

        /// <summary>Every log message of this run, for the Messages window and the detail view.</summary>
        public List<MessageObject> m_MessageObjectCollection = new List<MessageObject>();

        private DebugTracing m_DebugTracing;
        private int m_Configuring = 0;

        public Configurator(List<FeaturePluginCollection> productPlugins)
        {
            InitializeComponent();
            m_DebugTracing = new DebugTracing();
            Trace.Listeners.Add(new ConfigStatusTraceListener(AddMessage));
            foreach (FeaturePluginCollection fpc in productPlugins)
            {
                TreeNode productNode = FeatureTree.Nodes.Add(fpc.m_Productname);
                foreach (FeaturePlugin fp in fpc)
                {
                    fp.SetHostingConfiguratorForm = this;
                    TreeNode featureNode = productNode.Nodes.Add(fp.FeatureNameForDisplay);
                    featureNode.Tag = fp;
                    featureNode.Checked = true;
                }
                productNode.Expand();
            }
        }

        /// <summary>Lets a plug-in enable or disable the Configure button (host request setconfigurebuttonenabled).</summary>
        public void SetConfigureButton(bool enabled)
        {
            if (ConfigureButton.InvokeRequired)
                ConfigureButton.Invoke(new Action<bool>(SetConfigureButton), enabled);
            else
                ConfigureButton.Enabled = enabled;
        }

        private void Configurator_Shown(object sender, EventArgs e)
        {
            foreach (TreeNode productNode in FeatureTree.Nodes)
                foreach (TreeNode featureNode in productNode.Nodes)
                {
                    IWWFeature feature = ((FeaturePlugin)featureNode.Tag).ClassObject as IWWFeature;
                    CallPlugin(featureNode, "Initialize", feature.Initialize, false);
                }
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            m_Configuring++;
            Win32Calls.DisableX(this);
            foreach (TreeNode productNode in FeatureTree.Nodes)
                foreach (TreeNode featureNode in productNode.Nodes)
                {
                    if (!featureNode.Checked)
                        continue;
                    FeaturePlugin fp = (FeaturePlugin)featureNode.Tag;
                    IWWFeature feature = fp.ClassObject as IWWFeature;
                    List<string> notConfigured = fp.NotConfgiuredDependecyPlugins();
                    if (notConfigured.Count > 0)
                    {
                        string dependents = new ParseProductDependentXML().GetDependentPlugins(fp.ProductName);
                        string text = string.Format(new LocalizedStrings().GetLocalizedTextFor(LocalizedStrings.DependentPlugins),
                            fp.FeatureNameForDisplay, dependents ?? string.Join(", ", notConfigured.ToArray()));
                        AddStatusText(StatusList, new ListBoxItemObject(text));
                        MessageBox.Show(this, text, Text);
                        continue;
                    }
                    if (feature.ConfigurationAllowed)
                        CallPlugin(featureNode, "Configure", feature.Configure, true);
                    else
                        AddStatusText(StatusList, new ListBoxItemObject("Configure not allowed for " + fp.FeatureNameForDisplay));
                }
            ConfigureDone();
        }

        private void MessagesButton_Click(object sender, EventArgs e)
        {
            using (MessageLists messageLists = new MessageLists(this))
            {
                ListView view = messageLists.MessageListView;
                view.Columns.Add("Type", 60);
                view.Columns.Add("Product", 90);
                view.Columns.Add("Feature", 90);
                view.Columns.Add("Action", 70);
                view.Columns.Add("Date/Time", 130);
                view.Columns.Add("Message", 250);
                lock (m_MessageObjectCollection)
                    foreach (MessageObject mo in m_MessageObjectCollection)
                    {
                        ListViewItem item = new ListViewItem(new string[] { mo.MessageType, mo.ProductName, mo.FeatureName,
                            mo.Action, mo.Time.ToString(), mo.ShortMessage });
                        item.Tag = mo;
                        view.Items.Add(item);
                    }
                messageLists.ShowDialog(this);
            }
        }

        private void Configurator_FormClosed(object sender, FormClosedEventArgs e)
        {
            Cleaner.DeleteEntries();
            m_DebugTracing.Dispose();
        }

        /// <summary>
        /// Calls a plug-in: a single-threaded one here on the window's thread, any other on a worker thread;
        /// then shows the feature's status.
        /// </summary>
        private void CallPlugin(TreeNode featureNode, string action, PluginCall call, bool configuring)
        {
            FeaturePlugin fp = (FeaturePlugin)featureNode.Tag;
            AsyncInfo info = new AsyncInfo(featureNode, fp, this);
            Trace.WriteLine("Calling " + action + " for " + fp.FeatureNameForDisplay);
            if (configuring)
                m_Configuring++;
            if (fp.SingleThreaded)
            {
                try
                {
                    call();
                }
                catch (Exception ex)
                {
                    LogError(fp, action, ex);
                }
                CallDone(info, configuring);
            }
            else
            {
                call.BeginInvoke(delegate(IAsyncResult ar)
                {
                    try
                    {
                        call.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        LogError(fp, action, ex);
                    }
                    BeginInvoke(new Action<AsyncInfo, bool>(CallDone), info, configuring);
                }, null);
            }
        }

        private void CallDone(AsyncInfo info, bool configuring)
        {
            info.TheNode.Text = info.ThePlugin.FeatureNameForDisplay + " - " + info.ThePlugin.FeatureStatus;
            if (configuring)
                ConfigureDone();
        }

        private void ConfigureDone()
        {
            if (--m_Configuring == 0)
                Win32Calls.EnableX(this);
        }

        private static void LogError(FeaturePlugin fp, string action, Exception ex)
        {
            CreateMessage cmsg = new CreateMessage(fp.ProductName, fp.NameOfMsiFeature);
            Trace.WriteLine(cmsg.CreateXmlMessage(Environment.UserName, ex.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"),
                ex.Message, action, "Error"), "log");
        }

        private void AddStatusText(ListBox statusListBox, ListBoxItemObject item)
        {
            statusListBox.Items.Add(item);
        }

        /// <summary>A plug-in's log message (category "log"): into the message list and the status list.</summary>
        private void AddMessage(string xmlMessage)
        {
            MessageObject mo = new MessageObject(xmlMessage);
            lock (m_MessageObjectCollection)
                m_MessageObjectCollection.Add(mo);
            ListBoxItemObject item = new ListBoxItemObject(mo.MessageType + ": " + mo.ProductName + " " + mo.FeatureName + ": " + mo.ShortMessage);
            if (StatusList.InvokeRequired)
                StatusList.BeginInvoke(new AddStatusTextDelegate(AddStatusText), StatusList, item);
            else
                AddStatusText(StatusList, item);
        }
    }
}
