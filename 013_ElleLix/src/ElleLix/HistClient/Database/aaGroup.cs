namespace ElleLix.HistClient.Database
{
   /// <summary>A tag group of a server: a named node of its group tree under which tags are listed.</summary>
   public class aaGroup : IGroup
   {
      protected readonly IServerInterface m_server;
      protected readonly string m_name;

      public aaGroup(IServerInterface server, string name)
      {
         m_server = server;
         m_name = name;
      }

      public string Name
      {
         get { return m_name; }
      }

      /// <summary>SQL text that limits a tag query to the group's tags; empty for all tags.</summary>
      public virtual string SQLString
      {
         get { return string.Empty; }
      }

      public virtual bool PasteAllowed { get { return false; } }
      public virtual bool RenamingAllowed { get { return false; } }
      public virtual bool DeletionAllowed { get { return false; } }
      public virtual bool TagAdditionAllowed { get { return false; } }
      public virtual bool GroupAdditionAllowed { get { return false; } }

      public IServerInterface GetServer()
      {
         return m_server;
      }

      public virtual IGroup[] GetGroups()
      {
         return new IGroup[0];
      }

      public IGroup GetRestrictedGrpNode()
      {
         return m_server.GetRestrictedGrpNode();
      }

      public void SetRestrictedGrpNode(IGroup group)
      {
         m_server.SetRestrictedGrpNode(group);
      }

      public override string ToString()
      {
         return m_name;
      }
   }
}
