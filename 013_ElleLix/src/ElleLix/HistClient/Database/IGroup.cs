namespace ElleLix.HistClient.Database
{
   /// <summary>A node of a server's tag group tree; the server object itself is its root.</summary>
   public interface IGroup
   {
      string Name { get; }
      string SQLString { get; }
      bool PasteAllowed { get; }
      bool RenamingAllowed { get; }
      bool DeletionAllowed { get; }
      bool TagAdditionAllowed { get; }
      bool GroupAdditionAllowed { get; }

      IServerInterface GetServer();
      IGroup[] GetGroups();
      IGroup GetRestrictedGrpNode();
      void SetRestrictedGrpNode(IGroup group);
   }
}
