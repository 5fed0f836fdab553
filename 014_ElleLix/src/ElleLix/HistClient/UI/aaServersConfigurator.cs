using System.Windows.Forms;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.UI
{
	/// <summary>
	/// Edits a server of a server list in the connection dialog: the given server, or a new one (added to the list
	/// under the name typed) when none is given.
	/// </summary>
	public static class aaServersConfigurator
	{
		public static DialogResult EditServersList(aaServers servers, IWin32Window owner, IServerInterface server, bool logServerMode, bool rttMode)
		{
			using (aaServerConnectionForm form = new aaServerConnectionForm(server == null))
			{
				form.Server = server;
				form.ServerConnectionControl.RttMode = rttMode;
				DialogResult result = form.ShowDialog(owner);
				if (result == DialogResult.OK)
				{
					if (server == null)
						server = servers.Add(form.ServerConnectionControl.ServerName, form.ServerConnectionControl.UseHTTP);
					form.ServerConnectionControl.CopyTo(server);
					servers.Update(server);
				}
				return result;
			}
		}
	}
}
