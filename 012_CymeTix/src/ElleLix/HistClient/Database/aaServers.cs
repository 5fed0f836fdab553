using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Util;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// The user's list of server objects. Kept (persist) in the user's server list file, one
   /// &lt;server&gt; element per server, written by each server's CreateXml and read back by its XML
   /// constructor; the servers report their state changes and notices to it.
   /// </summary>
   public class aaServers : IServersInterface
   {
      private readonly List<IServerInterface> m_servers = new List<IServerInterface>();
      private readonly aaTimeZoneList m_timeZones = new aaTimeZoneList();
      private readonly bool m_persist;

      public aaServers()
      {
      }

      public aaServers(bool persist, bool enableHist)
      {
         m_persist = persist;
         if (persist)
            Load();
      }

      /// <summary>The server list file in the user's application data folder.</summary>
      public static string FilePath
      {
         get { return aaXmlTools.ApplicationDataPath("Servers", "ServerList.xml"); }
      }

      public aaTimeZoneList TimeZones
      {
         get { return m_timeZones; }
      }

      public int Count
      {
         get { return m_servers.Count; }
      }

      public IServerInterface[] Items
      {
         get { return m_servers.ToArray(); }
      }

      public IServerInterface ItemByIndex(int index)
      {
         return m_servers[index];
      }

      public IServerInterface GetServer(string name)
      {
         return m_servers.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
      }

      /// <summary>Adds a new server object of that name (the one already listed under it, if any).</summary>
      public IServerInterface Add(string name, bool useHttp)
      {
         IServerInterface server = GetServer(name);
         if (server == null)
            AddServer(server = (IServerInterface)aaServerFactory.Create(name, useHttp));
         return server;
      }

      /// <summary>False, and nothing added, when a server of that name is listed already.</summary>
      public bool AddServer(IServerInterface server)
      {
         if (GetServer(server.Name) != null)
            return false;
         server.SetServerList(this);
         m_servers.Add(server);
         Update(server);
         return true;
      }

      /// <summary>A server's settings changed: the list is saved again. False when the server is not listed.</summary>
      public bool Update(IServerInterface server)
      {
         if (m_persist)
            Save();
         return m_servers.Contains(server);
      }

      /// <summary>
      /// The tag of that name on the listed server, its details read from the server (logged on first, obeying
      /// the server's auto-connect setting or not); null when the server is not listed, not reached or has no
      /// such tag.
      /// </summary>
      public aaTag CreateTag(string serverName, string tagName, bool bObeyAutoConnect)
      {
         IServerInterface server = GetServer(serverName);
         string message;
         if (server == null || !(bObeyAutoConnect ? server.LogonObeyingAutoConnect() : server.LoggedOn || server.LogOn(out message)))
            return null;
         aaTag tag = new aaTag(tagName, server);
         tag.FillIn();
         return tag.TypeAsTagType == aaTagType.UnknownTag ? null : tag;
      }

      public void UpdateTagList(IServerInterface server, string connectedServer)
      {
         Logger.LogTrace("Tag list of " + server.Name + " (" + connectedServer + ") changed");
      }

      public void ReportServerStateChange(IServerInterface server, aaServerState state, DateTime when, string message)
      {
         Logger.LogInfo(server.Name + ": " + state + " " + message);
      }

      public bool NotifyUser(IServerInterface server, aaUserNotification notification, string message, ref object data)
      {
         Logger.LogWarning(server.Name + ": " + notification + " " + message);
         return true;
      }

      private void Load()
      {
         if (!File.Exists(FilePath))
            return;
         XmlDocument doc = new XmlDocument();
         doc.Load(FilePath);
         foreach (XmlElement element in doc.DocumentElement.SelectNodes("server"))
         {
            aaXmlTools xml = new aaXmlTools(doc, element);
            string name = xml.StringAttribute("NAME");
            IServerInterface server = xml.BoolAttribute("USE_HTTP", false)
               ? new aaHttpServer(name, xml)
               : (IServerInterface)aaServerFactory.Create(name, false);
            server.SetServerList(this);
            m_servers.Add(server);
         }
      }

      private void Save()
      {
         XmlDocument doc = new XmlDocument();
         doc.AppendChild(doc.CreateElement("servers"));
         foreach (IServerInterface server in m_servers)
         {
            XmlElement element = doc.CreateElement("server");
            doc.DocumentElement.AppendChild(element);
            server.CreateXml(doc, element);
         }
         doc.Save(FilePath);
      }
   }
}
