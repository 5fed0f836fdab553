/*
 * Edits one server connection's settings in a Windows Forms user control: server name, login kind,
 * credentials, timeouts, and SQL versus HTTP access with a base URL. The Server setter loads an
 * IServerInterface into the child controls, and CopyTo writes them back. Along the way, the
 * BaseURL getter splits the URL text into an authority and VirtualDirectoryName. Child-control
 * changes reach OnChanged subscribers through FireChangedEvent. UpdateLoginControls keeps the
 * login radios in step: it remembers the last SQL-mode choice in previousChoice and forces trusted
 * or managed login in HTTP mode, depending on whether the URL passes the on-premise test.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
namespace ElleLix.HistClient.UI
{
	[GuidAttribute("40333A3F-E38A-419a-8514-D2A36FBC456E"), ComVisible(false)]
	public class aaServerConnectionControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private CheckBox chkRememberPassword;
		private GroupBox groupTimeouts;
		private GroupBox grpAuthenticationInfo;
		private GroupBox grpHTTP;
		private Label lblBaseURL;
		private Label lblConnectionTimeout;
		private Label lblPassword;
		private Label lblQueryTimeout;
		private Label lblServer;
		private NumericUpDown nudConnectionTimeout;
		private NumericUpDown nudQueryTimeout;
		private bool rttMode;
		private TextBox txtBaseURL;
		private TextBox txtLoginID;

		private TextBox txtPassword;
		private RadioButton rdoUseHTTP;
		private RadioButton rdoUseSQL;
		private RadioButton rdoLoginTrusted;
		private RadioButton rdoLoginSQL;
		private RadioButton rdoLoginManaged;
		private TextBox txtServerName;


		[ComVisible(false)]
		public delegate void ChangedDelegate(object source, EventArgs args);

		/// <summary>
		/// True only while HTTP mode is on and the base URL passes the test in
		/// UpdateOnPremiseStatus; UpdateLoginControls reads it to pick which login radios stay
		/// enabled.
		/// </summary>
		private bool isOnPremise;
		enum LoginType { eltTrusted, eltSQL, eltManaged };
		/// <summary>
		/// Login choice to restore when leaving HTTP mode. It starts as eltTrusted, the enum's zero
		/// value, and only eltTrusted or eltSQL is ever stored.
		/// </summary>
		LoginType previousChoice;
		//Domain Name of the domain it is connected to
		string domainName = string.Empty;

		/// <summary>
		/// Raise the OnChanged Event when any if the internal controls are updated
		/// </summary>
		public event ChangedDelegate OnChanged = null;

		[System.Security.Permissions.SecurityPermissionAttribute(
				System.Security.Permissions.SecurityAction.Assert,
				ControlThread = true), System.Security.Permissions.PermissionSetAttribute(
				System.Security.Permissions.SecurityAction.Demand, Name = "Execution")]
		public aaServerConnectionControl()
		{
			// This call is required by the Windows.Forms Designer.
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
			// Child controls are null until this runs, so the defaults below must follow it.
			InitializeComponent();
			
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			// Defaults
			txtLoginID.Text = aaServerConstants.DEFAULTUSERNAME;
			txtPassword.Text = aaServerConstants.DEFAULTPASSWORD;
			rdoLoginTrusted.Checked = aaServerConstants.DEFAULTUSETRUSTEDCONNECTION;
			rdoUseHTTP.Checked = false;
			rdoUseSQL.Checked = true;
			// Trusted login ends up checked whatever the constant above holds, so the control
			// starts in SQL mode with trusted login.
			rdoLoginTrusted.Checked = true;
			rdoLoginManaged.Enabled = false;
			// Base URL
			txtBaseURL.Text = aaServerConstants.DEFAULTBASEURLADDRESS;
			VirtualDirectoryName = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
			// hook into the numeric up down controls so we can tell if they've been keyboard edited
			aaUtilities.HookNumericUpDown(this);
		}

		/// <summary>
		/// Get/set the BaseURL where the data is to be retrieved.
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string BaseURL
		{
			get {
						// Reading has a side effect: it rewrites VirtualDirectoryName from the URL
						// path. Text that is not an absolute URI makes the Uri constructor throw
						// UriFormatException.
						string baseUrl = txtBaseURL.Text.Trim();
						if(string.IsNullOrWhiteSpace(baseUrl)) {
								return string.Empty;
						}
						Uri uri = new Uri(baseUrl);

						// Grab the virtual directory, which is everything after the authority (including the leading slash)
						string virtualDirectory = uri.PathAndQuery;
						if(string.IsNullOrWhiteSpace(virtualDirectory))
						{
								virtualDirectory = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
						}
						if(virtualDirectory.StartsWith("/", StringComparison.OrdinalIgnoreCase))
						{
								virtualDirectory = virtualDirectory.Substring(1);
						}
						if(string.IsNullOrWhiteSpace(virtualDirectory))
						{
								virtualDirectory = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
						}

						VirtualDirectoryName = virtualDirectory;
						// Base URL is the URL without the path, which should just be the virtual directory
						return uri.GetLeftPart(UriPartial.Authority);
				}
			// No parsing on write; VirtualDirectoryName changes only on a later read. A null value
			// throws on Trim.
			set	{	txtBaseURL.Text = value.Trim();	}
		}

		/// <summary>
		/// Get/set the ConnectionTimeout
		/// The NumericUpDown control is hooked to find out if anyone types into it. aaUtilities.IsNumericHooked( this, control.Name )
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public int ConnectionTimeout
		{
			get	{	return (int)nudConnectionTimeout.Value;	}
			// The designer caps both timeout controls at 600; a value outside the control's range
			// throws ArgumentOutOfRangeException.
			set	{	nudConnectionTimeout.Value = value;	}
		}

		/// <summary>
		/// Get/set the user's domain
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string Domain
		{
			get	{		return domainName;	}
			set	{		domainName = value.Trim();	}
		}
		/// <summary>
		/// Get/set the login ID
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string LoginID
		{
			get	{ return txtLoginID.Text.Trim(); }
			// Unlike the other string setters, this one accepts null and shows an empty box.
			set	{ txtLoginID.Text = (value == null) ? string.Empty : value.Trim(); }
		}

		/// <summary>
		/// Get/set the password
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string Password
		{
			get	{	return txtPassword.Text.Trim();	}
			set	{	txtPassword.Text = value.Trim();	}
		}

		/// <summary>
		/// Get/set the QueryTimeout
		/// The NumericUpDown control is hooked to find out if anyone types into it. aaUtilities.IsNumericHooked( this, control.Name )
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public int QueryTimeout
		{
			get	{	return (int)nudQueryTimeout.Value;	}
			set	{	nudQueryTimeout.Value = value;	}
		}

		/// <summary>
		/// Get/set whether the user wants to save their password.
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public bool RememberPassword
		{
			get	{	return chkRememberPassword.Checked;	}
			set	{	chkRememberPassword.Checked = value;	}
		}

		/// <summary>
		/// When set, the HTTP option is disabled.
		/// </summary>
		[Browsable(false)]
		public bool RttMode
		{
			get	{	return rttMode;	}
			// Only disables the HTTP radio; a checked HTTP radio stays checked.
			set	{	rttMode = value; rdoUseHTTP.Enabled = !rttMode;	}
		}

		/// <summary>
		/// Set the screen values from the server
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public IServerInterface Server
		{
			set
			{

				// Order matters. TrustedConnection sets previousChoice before UseHTTP runs
				// UpdateLoginControls, which restores that choice in SQL mode. UseHTTP is set
				// before BaseURL so the text-change handler sees the new mode.
				if(value != null)
				{
					ServerName = value.Name;
					TrustedConnection = value.TrustedConnection;
					LoginID = value.LoginID;
					Password = value.Password;
					RememberPassword = value.RetainPassword;
					ConnectionTimeout = value.LoginTimeout;
					QueryTimeout = value.QueryTimeout;
					UseHTTP = value.UseHttp;
					BaseURL = value.BaseURLAddress;
					// Assigned after BaseURL because that setter does not parse the URL; this
					// value holds until BaseURL is next read.
					VirtualDirectoryName = value.VirtualDirectoryName;
					Domain = value.Domain;
				}
				else
				{
					ServerName = string.Empty;
					TrustedConnection = aaServerConstants.DEFAULTUSETRUSTEDCONNECTION;
					LoginID = aaServerConstants.DEFAULTUSERNAME;
					Password = aaServerConstants.DEFAULTPASSWORD;
					RememberPassword = true;
					ConnectionTimeout = 5;
					QueryTimeout = 120;
					UseHTTP = false;
					BaseURL = aaServerConstants.DEFAULTBASEURLADDRESS;
					VirtualDirectoryName = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
					Domain = string.Empty;
				}
			}
		}
		/// <summary>
		/// Get/set the Server text
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string ServerName
		{
			get	{	return txtServerName.Text.Trim();	}
			set	{	txtServerName.Text = value.Trim();	}
		}

		/// <summary>
		/// Get/set whether to attempt to use integrated security to login.
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public bool TrustedConnection
		{
			get	{	return rdoLoginTrusted.Checked;	}
			set	{
				// Recorded so UpdateLoginControls can restore it when HTTP mode is turned off.
				if (value)
					previousChoice = LoginType.eltTrusted;
				else
					previousChoice = LoginType.eltSQL;

				rdoLoginTrusted.Checked = value;
				rdoLoginSQL.Checked =  !value;
			}
		}

		/// <summary>
		/// Get/set whether to use SQL Server queries for history using http
		/// This field is in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public bool UseHTTP
		{
			get	{	return rdoUseHTTP.Checked;	}
			// Checked raises no CheckedChanged when unchanged, so UpdateLoginControls is called
			// directly. When it does change, rdoUseHttpCheckedChanged also runs, and the update
			// happens twice.
			set	{	rdoUseHTTP.Checked = value;
					UpdateLoginControls(value);
				}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		public string VirtualDirectoryName { get; set; }



		/// <summary>
		/// Enable/disable the ServerName Edit box.
		/// If we are pinging a server with aaGetHistServerInfo, don't edit it.
		/// If we are editing a connection with F3, this is enabled
		/// This field is not in the visible control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)]
		internal bool ServerNameEnabled
		{
			set{	txtServerName.Enabled = value;	}
		}

		/// <summary>
		/// Copy the screen values to the server
		/// </summary>
		/// <param name="server"></param>
		public void CopyTo(IServerInterface server)
		{
			// ServerName is not written back, so the target's name is left as it was.
			server.TrustedConnection = TrustedConnection;
			server.LoginID = LoginID;
			server.Password = Password;
			server.RetainPassword = RememberPassword;
			server.LoginTimeout = ConnectionTimeout;
			server.QueryTimeout = QueryTimeout;
			server.UseHttp = UseHTTP;
			// Read before VirtualDirectoryName because the getter re-derives the directory from
			// the URL text. A non-absolute URL throws here, after the fields above are written.
			server.BaseURLAddress = BaseURL;
			server.VirtualDirectoryName = VirtualDirectoryName;
			server.Domain = Domain;
		}


		protected override void Dispose(bool disposing)
		{
			// Subscribers are cleared whether or not disposing is true.
			OnChanged = null;
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void FireChangedEvent(object sender, System.EventArgs e)
		{
			// The sender passed on is the child control that changed, not this user control.
			if (OnChanged != null)
				OnChanged(sender, e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(aaServerConnectionControl));
      this.groupTimeouts = new System.Windows.Forms.GroupBox();
      this.nudQueryTimeout = new System.Windows.Forms.NumericUpDown();
      this.nudConnectionTimeout = new System.Windows.Forms.NumericUpDown();
      this.lblQueryTimeout = new System.Windows.Forms.Label();
      this.lblConnectionTimeout = new System.Windows.Forms.Label();
      this.chkRememberPassword = new System.Windows.Forms.CheckBox();
      this.lblPassword = new System.Windows.Forms.Label();
      this.txtServerName = new System.Windows.Forms.TextBox();
      this.txtLoginID = new System.Windows.Forms.TextBox();
      this.txtPassword = new System.Windows.Forms.TextBox();
      this.lblServer = new System.Windows.Forms.Label();
      this.lblBaseURL = new System.Windows.Forms.Label();
      this.txtBaseURL = new System.Windows.Forms.TextBox();
      this.grpAuthenticationInfo = new System.Windows.Forms.GroupBox();
      this.rdoLoginManaged = new System.Windows.Forms.RadioButton();
      this.rdoLoginSQL = new System.Windows.Forms.RadioButton();
      this.rdoLoginTrusted = new System.Windows.Forms.RadioButton();
      this.grpHTTP = new System.Windows.Forms.GroupBox();
      this.rdoUseHTTP = new System.Windows.Forms.RadioButton();
      this.rdoUseSQL = new System.Windows.Forms.RadioButton();
      this.groupTimeouts.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudQueryTimeout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeout)).BeginInit();
      this.grpAuthenticationInfo.SuspendLayout();
      this.grpHTTP.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupTimeouts
      // 
      this.groupTimeouts.Controls.Add(this.nudQueryTimeout);
      this.groupTimeouts.Controls.Add(this.nudConnectionTimeout);
      this.groupTimeouts.Controls.Add(this.lblQueryTimeout);
      this.groupTimeouts.Controls.Add(this.lblConnectionTimeout);
      this.groupTimeouts.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.groupTimeouts, "groupTimeouts");
      this.groupTimeouts.Name = "groupTimeouts";
      this.groupTimeouts.TabStop = false;
      // 
      // nudQueryTimeout
      // 
      resources.ApplyResources(this.nudQueryTimeout, "nudQueryTimeout");
      this.nudQueryTimeout.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
      this.nudQueryTimeout.Name = "nudQueryTimeout";
      this.nudQueryTimeout.Value = new decimal(new int[] {
            120,
            0,
            0,
            0});
      this.nudQueryTimeout.ValueChanged += new System.EventHandler(this.NudQueryTimeoutValueChanged);
      // 
      // nudConnectionTimeout
      // 
      resources.ApplyResources(this.nudConnectionTimeout, "nudConnectionTimeout");
      this.nudConnectionTimeout.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
      this.nudConnectionTimeout.Name = "nudConnectionTimeout";
      this.nudConnectionTimeout.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.nudConnectionTimeout.ValueChanged += new System.EventHandler(this.NudConnectionTimeoutValueChanged);
      // 
      // lblQueryTimeout
      // 
      resources.ApplyResources(this.lblQueryTimeout, "lblQueryTimeout");
      this.lblQueryTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblQueryTimeout.Name = "lblQueryTimeout";
      // 
      // lblConnectionTimeout
      // 
      resources.ApplyResources(this.lblConnectionTimeout, "lblConnectionTimeout");
      this.lblConnectionTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblConnectionTimeout.Name = "lblConnectionTimeout";
      // 
      // chkRememberPassword
      // 
      this.chkRememberPassword.Checked = true;
      this.chkRememberPassword.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.chkRememberPassword, "chkRememberPassword");
      this.chkRememberPassword.Name = "chkRememberPassword";
      this.chkRememberPassword.CheckedChanged += new System.EventHandler(this.ChkRememberPasswordCheckedChanged);
      // 
      // lblPassword
      // 
      resources.ApplyResources(this.lblPassword, "lblPassword");
      this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPassword.Name = "lblPassword";
      // 
      // txtServerName
      // 
      this.txtServerName.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.txtServerName, "txtServerName");
      this.txtServerName.Name = "txtServerName";
      this.txtServerName.TextChanged += new System.EventHandler(this.TxtServerNameTextChanged);
      // 
      // txtLoginID
      // 
      resources.ApplyResources(this.txtLoginID, "txtLoginID");
      this.txtLoginID.Name = "txtLoginID";
      this.txtLoginID.TextChanged += new System.EventHandler(this.TxtLoginIdTextChanged);
      // 
      // txtPassword
      // 
      resources.ApplyResources(this.txtPassword, "txtPassword");
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.TextChanged += new System.EventHandler(this.TxtPasswordTextChanged);
      // 
      // lblServer
      // 
      resources.ApplyResources(this.lblServer, "lblServer");
      this.lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblServer.Name = "lblServer";
      // 
      // lblBaseURL
      // 
      resources.ApplyResources(this.lblBaseURL, "lblBaseURL");
      this.lblBaseURL.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblBaseURL.Name = "lblBaseURL";
      // 
      // txtBaseURL
      // 
      resources.ApplyResources(this.txtBaseURL, "txtBaseURL");
      this.txtBaseURL.Name = "txtBaseURL";
      this.txtBaseURL.TextChanged += new System.EventHandler(this.TxtBaseUrlTextChanged);
      // 
      // grpAuthenticationInfo
      // 
      this.grpAuthenticationInfo.Controls.Add(this.rdoLoginManaged);
      this.grpAuthenticationInfo.Controls.Add(this.rdoLoginSQL);
      this.grpAuthenticationInfo.Controls.Add(this.rdoLoginTrusted);
      this.grpAuthenticationInfo.Controls.Add(this.txtPassword);
      this.grpAuthenticationInfo.Controls.Add(this.lblPassword);
      this.grpAuthenticationInfo.Controls.Add(this.txtLoginID);
      this.grpAuthenticationInfo.Controls.Add(this.chkRememberPassword);
      this.grpAuthenticationInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.grpAuthenticationInfo, "grpAuthenticationInfo");
      this.grpAuthenticationInfo.Name = "grpAuthenticationInfo";
      this.grpAuthenticationInfo.TabStop = false;
      // 
      // rdoLoginManaged
      // 
      resources.ApplyResources(this.rdoLoginManaged, "rdoLoginManaged");
      this.rdoLoginManaged.Name = "rdoLoginManaged";
      this.rdoLoginManaged.TabStop = true;
      this.rdoLoginManaged.UseVisualStyleBackColor = true;
      this.rdoLoginManaged.CheckedChanged += new System.EventHandler(this.rdoLoginManaged_CheckedChanged);
      // 
      // rdoLoginSQL
      // 
      resources.ApplyResources(this.rdoLoginSQL, "rdoLoginSQL");
      this.rdoLoginSQL.Name = "rdoLoginSQL";
      this.rdoLoginSQL.TabStop = true;
      this.rdoLoginSQL.UseVisualStyleBackColor = true;
      this.rdoLoginSQL.CheckedChanged += new System.EventHandler(this.rdoLoginSQL_CheckedChanged);
      // 
      // rdoLoginTrusted
      // 
      resources.ApplyResources(this.rdoLoginTrusted, "rdoLoginTrusted");
      this.rdoLoginTrusted.Name = "rdoLoginTrusted";
      this.rdoLoginTrusted.TabStop = true;
      this.rdoLoginTrusted.UseVisualStyleBackColor = true;
      this.rdoLoginTrusted.CheckedChanged += new System.EventHandler(this.rdoLoginTrustedCheckedChanged);
      // 
      // grpHTTP
      // 
      this.grpHTTP.Controls.Add(this.rdoUseHTTP);
      this.grpHTTP.Controls.Add(this.rdoUseSQL);
      this.grpHTTP.Controls.Add(this.txtBaseURL);
      this.grpHTTP.Controls.Add(this.lblBaseURL);
      this.grpHTTP.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.grpHTTP, "grpHTTP");
      this.grpHTTP.Name = "grpHTTP";
      this.grpHTTP.TabStop = false;
      // 
      // rdoUseHTTP
      // 
      resources.ApplyResources(this.rdoUseHTTP, "rdoUseHTTP");
      this.rdoUseHTTP.Name = "rdoUseHTTP";
      this.rdoUseHTTP.TabStop = true;
      this.rdoUseHTTP.UseVisualStyleBackColor = true;
      this.rdoUseHTTP.CheckedChanged += new System.EventHandler(this.rdoUseHttpCheckedChanged);
      // 
      // rdoUseSQL
      // 
      resources.ApplyResources(this.rdoUseSQL, "rdoUseSQL");
      this.rdoUseSQL.Name = "rdoUseSQL";
      this.rdoUseSQL.TabStop = true;
      this.rdoUseSQL.UseVisualStyleBackColor = true;
      // 
      // aaServerConnectionControl
      // 
      this.Controls.Add(this.grpHTTP);
      this.Controls.Add(this.grpAuthenticationInfo);
      this.Controls.Add(this.groupTimeouts);
      this.Controls.Add(this.txtServerName);
      this.Controls.Add(this.lblServer);
      resources.ApplyResources(this, "$this");
      this.Name = "aaServerConnectionControl";
      this.groupTimeouts.ResumeLayout(false);
      this.groupTimeouts.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudQueryTimeout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeout)).EndInit();
      this.grpAuthenticationInfo.ResumeLayout(false);
      this.grpAuthenticationInfo.PerformLayout();
      this.grpHTTP.ResumeLayout(false);
      this.grpHTTP.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// url defaults to the base URL text. The result is true only when HTTP mode is on, the URL
		/// matches ONPREMISEURLPATTERN, and it contains no ".com" (an ordinal, case-sensitive
		/// test).
		/// </summary>
		private void UpdateOnPremiseStatus(string url = null)
		{
			if (url == null)
				url = txtBaseURL.Text;
			if (!string.IsNullOrEmpty(url) && UseHTTP)
			{
				Regex onPremise = new Regex(aaServerConstants.ONPREMISEURLPATTERN, RegexOptions.Compiled);
				isOnPremise = onPremise.Match(url).Success && !url.Contains(".com"); //<< .com is cloud server
			}
			else
				isOnPremise = false;
		}

		private void ChkRememberPasswordCheckedChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
		}

		private void rdoLoginTrustedCheckedChanged(object sender, System.EventArgs e)
		{
			rdoLoginTypeChanged(sender, e );
		}

		private void rdoLoginSQL_CheckedChanged(object sender, System.EventArgs e)
		{
			rdoLoginTypeChanged(sender, e );
		}

		private void rdoLoginManaged_CheckedChanged(object sender, System.EventArgs e)
		{
			rdoLoginTypeChanged(sender, e);
		}
		/// <summary>
		/// Shared by the three login radios. A click that checks one radio and unchecks another
		/// raises OnChanged twice.
		/// </summary>
		private void rdoLoginTypeChanged(object sender, System.EventArgs e)
		{
			UpdateSQLLoginControls();
			FireChangedEvent(sender, e);
		}
		/// <summary>
		/// Enables the credential fields only for a SQL login
		/// </summary>
		private void UpdateSQLLoginControls()
		{
			// Chained assignment: login ID, password label and password box are enabled only for
			// SQL login, and the remember-password box follows the label.
			txtLoginID.Enabled = lblPassword.Enabled = txtPassword.Enabled = rdoLoginSQL.Checked;
			chkRememberPassword.Enabled = lblPassword.Enabled;
		}

		private void UpdateLoginControls(bool useHTTP)
		{
			//Need to find out what kind of background this is
			UpdateOnPremiseStatus();
			// The current choice is saved before the on-premise block below may overwrite it; a
			// managed choice leaves previousChoice unchanged.
			if (useHTTP)
			{
				if (rdoLoginTrusted.Checked)
					previousChoice = LoginType.eltTrusted;
				else if (rdoLoginSQL.Checked)
					previousChoice = LoginType.eltSQL;
			}
			else //switch to SQL
			{
				//keep previous choice for login
				if (previousChoice == LoginType.eltTrusted)
					rdoLoginTrusted.Checked = true;
				else if (previousChoice == LoginType.eltSQL)
					rdoLoginSQL.Checked = true;
				//reset the Use HTTP checked/unchecked 
				rdoUseSQL.Checked = true;
			}

			// With HTTP on and an on-premise URL, trusted login is forced and SQL and managed are
			// disabled. With HTTP on and a .com URL, only managed is checked and enabled. With
			// HTTP off, managed is unchecked and disabled, and SQL and trusted are enabled.
			if (isOnPremise)
			{
				rdoLoginTrusted.Checked = rdoLoginTrusted.Enabled = isOnPremise;
				rdoLoginManaged.Checked = rdoLoginManaged.Enabled = !isOnPremise;
				rdoLoginSQL.Checked = rdoLoginSQL.Enabled = !useHTTP;
			}
			else
			{
				rdoLoginManaged.Checked = rdoLoginManaged.Enabled = useHTTP;
				rdoLoginSQL.Enabled = rdoLoginTrusted.Enabled = !useHTTP;
			}
		}

		private void rdoUseHttpCheckedChanged(object sender, EventArgs e)
		{
			// Runs for both directions of the switch, since rdoUseSQL has no handler and
			// unchecking rdoUseHTTP also raises this event.
			UpdateSQLLoginControls();
			UpdateLoginControls(rdoUseHTTP.Checked);
			lblBaseURL.Enabled = txtBaseURL.Enabled = rdoUseHTTP.Checked;
			groupTimeouts.Enabled = rdoUseSQL.Checked;
			if (rdoUseHTTP.Checked)
			{
				// Set it to an OOTB url if we're using it, and nothing is set.
				if (string.IsNullOrWhiteSpace(txtBaseURL.Text) || string.Equals(txtBaseURL.Text,"http://localhost", StringComparison.OrdinalIgnoreCase))
				{
					// This raises TxtBaseUrlTextChanged, so the login radios are re-evaluated for
					// the new URL before the directory is reset.
					txtBaseURL.Text = aaServerConstants.DEFAULTBASEURLADDRESS;
					VirtualDirectoryName = aaServerConstants.DEFAULTVIRTUALDIRECTORYNAME;
				}
			}
			FireChangedEvent(sender, e);
		}

		private void NudConnectionTimeoutValueChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
		}

		private void NudQueryTimeoutValueChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
		}

		private void TxtBaseUrlTextChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
			// Login options are recomputed on every keystroke, so the on-premise test follows the
			// URL as it is typed.
			UpdateLoginControls(UseHTTP);
		}

		private void TxtLoginIdTextChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
		}

		private void TxtPasswordTextChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender, e);
		}

		private void TxtServerNameTextChanged(object sender, EventArgs e)
		{
			FireChangedEvent(sender,e);
		}
	}
}
