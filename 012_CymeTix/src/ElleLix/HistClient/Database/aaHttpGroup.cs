using System.Collections.Generic;

namespace ElleLix.HistClient.Database
{
   /// <summary>A tag group of an HTTP server, known by its group id; its sub-groups come from the server.</summary>
   public class aaHttpGroup : aaGroup
   {
      private readonly aaHttpServer m_httpServer;

      public aaHttpGroup(aaHttpServer server, string name, string id, string parentId)
         : base(server, name)
      {
         m_httpServer = server;
         Key = id;
      }

      /// <summary>The group id the server knows the group by.</summary>
      public string Key { get; private set; }

      public override IGroup[] GetGroups()
      {
         List<IGroup> groups = new List<IGroup>();
         m_httpServer.AppendGroups(groups, Key);
         return groups.ToArray();
      }
   }
}
