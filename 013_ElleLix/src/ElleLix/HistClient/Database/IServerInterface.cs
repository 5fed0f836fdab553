using System;
using System.Collections;
using System.Data;
using System.Xml;
using ElleLix.HistClient.Util;

namespace ElleLix.HistClient.Database
{
   /// <summary>A server object the client logs on to, browses and reads data from.</summary>
   public interface IServerInterface : IServerBase, IGroup, IDisposable, IComparable
   {
      new string Name { get; }
      string ServerName { get; }
      string VirtualDirectoryName { get; set; }
      aaServerState State { get; }
      aaServerType ServerType { get; set; }
      string UNCPath { get; set; }
      bool AutoConnect { get; set; }
      aaTimeZone TimeZone { get; }
      object ConnectionLock { get; }

      bool LogOn(out string statusMessage);
      bool LogOnNoDBCheck(out string statusMessage);
      bool LogonObeyingAutoConnect();
      void LogOff();
      void Update();
      DataView CreateDataView(string commandText);
      DataView CreateDataViewNoLock(string commandText);
      int ExecuteSingleIntValueCommandNoLock(string commandText);
      string CreateCursorNoLock(string sqlQuery);
      void OpenCursorNoLock(string cursorName);
      void CloseCursor(string cursorName);
      void DeallocateCursor(string cursorName);
      DataView GetProcessData(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime);
      void SetServerList(IServersInterface serverList);
      void CreateXml(XmlDocument doc, XmlElement element);
   }

   /// <summary>A server object that counts, lists and finds tags itself (the HTTP server).</summary>
   public interface IServerInterface2 : IServerInterface
   {
      int GetTagCount(IGroup group, aaFilter filter);
      DataView GetTag(string tagName);
      DataView GetTags(IGroup group, aaFilter filter, int top = 20, int skip = 0);
   }

   /// <summary>The list of server objects a server reports its state changes and notices to.</summary>
   public interface IServersInterface
   {
      void ReportServerStateChange(IServerInterface server, aaServerState state, DateTime when, string message);
      bool NotifyUser(IServerInterface server, aaUserNotification notification, string message, ref object data);
   }

   /// <summary>Marks a tag object.</summary>
   public interface ITagInterface
   {
   }
}
