/*
 * Tag browser dialog that lets the user pick one historian tag from the servers of an owning
 * TrendClient. The constructor hands the client's server list to the embedded aaTagPicker, sets
 * the first server's trusted-connection flag, logs it on, and hooks the picker's RTT logon request
 * to a handler that reports failures in a message box. Clicking OK copies the selected tag and the
 * picker's current server name, type and UNC path into fields that the read-only properties return
 * after the dialog closes. Cancel leaves those fields as they were.
 */
using System;
using System.Windows.Forms;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;

namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// Represents the Tag Browser dialog.
    /// </summary>
    internal partial class TagBrowserForm : Form
    {
        /// <summary>
        /// Owning trend client; its Servers collection is the list the picker shows and the
        /// configurator edits, so changes made here are seen by the client.
        /// </summary>
        private TrendClient m_control;      
        string m_tag = string.Empty;
        string m_servername = string.Empty;
        string m_uncpath = string.Empty;
        aaServerType m_histServerType = aaServerType.Historian;

        public TagBrowserForm(TrendClient control)
        {
            m_control = control;
            InitializeComponent();
            // Overrides the designer's TreeWidth of 232, so the tree pane opens narrower.
            this.aaTagPicker1.TreeWidth = 100;

            // The picker gets the client's own collection, not a copy, so server selection and
            // logon state are shared with the client.
            this.aaTagPicker1.Servers = this.m_control.Servers;
            // The first server is prepared only when the list is non-empty and the picker has no
            // current server yet.
            if (this.m_control.Servers.Count > 0 && this.aaTagPicker1.CurrentServer == null)
            {
                // An RTT server with an empty domain that is already trusted keeps its flag. In
                // this branch the picker's CurrentServer is not assigned here.
                if ((this.m_control.Servers.Items[0] as RTTServer).Domain == string.Empty && this.m_control.Servers.Items[0].TrustedConnection)
                {
                    this.m_control.Servers.Items[0].TrustedConnection = true;
                }
                else
                {
                    // Otherwise a SQL connection probe decides the flag: trusted if the probe
                    // succeeds, SQL logon if it fails. The first server then becomes the picker's
                    // current server.
                    if ((this.m_control.Servers.Items[0] as RTTServer).CheckSQLConnection())
                    {
                        this.m_control.Servers.Items[0].TrustedConnection = true;
                    }
                    else
                    {
                        this.m_control.Servers.Items[0].TrustedConnection = false;
                    }
                    this.aaTagPicker1.CurrentServer = this.m_control.Servers.Items[0];    
                }
               // Runs in both branches, so the first server is always offered a logon that follows
               // its auto-connect setting.
               this.m_control.Servers.Items[0].LogonObeyingAutoConnect();
            }
            this.aaTagPicker1.GetCommonContextMenu();
            // The picker raises this when it needs a server logged on through RTT. The handler
            // below performs the logon and reports errors.
            this.aaTagPicker1.OnLogOnThruRTT +=new aaTagPicker.LogOnThruRTTDelegate(aaTagPicker1_OnLogOnThruRTT);
            this.aaTagPicker1.SingleSelectMode = true;
        }

        /// <summary>
        /// Forwards to the picker so the subscriptions it holds can be dropped by whoever owns this
        /// dialog.
        /// </summary>
        public void UnsubscribeEvents()
        {
            this.aaTagPicker1.UnsubscribeEvents();
        }

        private void aaTagPicker1_OnLogOnThruRTT(IServerInterface server)
        {
            string errorString = string.Empty;
            bool bResult = false;
            // The cast assumes the picker only raises this for RTTServer instances.
            bResult = (server as RTTServer).LogOn(out errorString);                
            if (bResult ==false)
            {
                // Failure text that equals the standard null-reference message is replaced by the
                // installation-problem resource. Any other error text is shown as returned.
                if(errorString.Equals("Object reference not set to an instance of an object.")==false)
                {
                    aaSandBox.MessageBox(this, errorString, aaTagPicker.Localizer.Format("aaTagPicker_CouldNotConnect", server.Name), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    aaSandBox.MessageBox(this, Resources.Historian_installation_problem, aaTagPicker.Localizer.Format("aaTagPicker_CouldNotConnect", server.Name), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }                
            }
        }

        /// <summary>
        /// Gets the selected tag name.
        /// </summary>
        /// <value>The selected tag name.</value>
        public string SelectedTagName
        {
            get
            {
                return m_tag;
            }
        }
        public string SelectedServerName
        {
            get
            {
                return m_servername;
            }
        }

        public aaServerType HistServerType
        {
            get
            {
                return this.m_histServerType;
            }
        }
        public string Uncpath
        {
            get
            {
                return this.m_uncpath;
            }
            set
            {
                this.m_uncpath = value;
            }
        }
        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
           
            // Index 0 is the first selected tag. The picker runs in single-select mode, so this is
            // the whole selection; with nothing selected the name becomes empty.
            aaTag tag = this.aaTagPicker1.SelectedTag(0);
            if (tag != null)
            {
                m_tag = tag.Name;
            }
            else
            {
                m_tag = string.Empty;
            }

            if (this.aaTagPicker1.CurrentServer != null)
            {
                this.m_servername = this.aaTagPicker1.CurrentServer.Name;
                this.m_histServerType = this.aaTagPicker1.CurrentServer.ServerType;
                this.m_uncpath = this.aaTagPicker1.CurrentServer.UNCPath;
            }
            else
            {
                // With no current server the name falls back to empty and the type to Historian.
                // Uncpath keeps whatever value it already had.
                this.m_servername = string.Empty;
                this.m_histServerType = aaServerType.Historian;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles the Click event of link.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void menuAddServer_Click(object sender, EventArgs e)
        {
            // Opens the server list editor modally; its result is not read back here.
            CommonControls.ServerListConfig listcfg = new CommonControls.ServerListConfig();
                listcfg.ShowDialog();
        }

        /// <summary>
        /// Shows the server configurator.
        /// </summary>
        /// <param name="LGHServerMode">if set to <c>true</c> [LGH server mode].</param>
        private void ShowServerConfigurator(bool LGHServerMode)
        {
            // An empty list is edited with no initial server. Otherwise the first server is passed
            // as the one to start on.
            if (m_control.Servers.Count == 0)
            {
                aaServersConfigurator.EditServersList(m_control.Servers, this, null, LGHServerMode, true);
            }
            else
            {
                aaServersConfigurator.EditServersList(m_control.Servers, this, m_control.Servers.Items[0], LGHServerMode, true);
            }
            // If the edit produced servers and the picker still has none selected, the list is
            // reattached and its first entry selected.
            if (m_control.Servers.Count > 0 && this.aaTagPicker1.CurrentServer == null)
            {
                this.aaTagPicker1.Servers = this.m_control.Servers;
                this.aaTagPicker1.CurrentServer = this.m_control.Servers.Items[0];
            }
        }

    }
}
