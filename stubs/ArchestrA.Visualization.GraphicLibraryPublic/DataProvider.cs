// Stand-in for the graphics host's public interfaces (ArchestrA.Visualization.GraphicLibraryPublic) that
// data providers implement and the host calls: only the members the parts name, written from their callers.
using System;

namespace ArchestrA.Visualization.GraphicLibraryPublic
{
   /// <summary>A value with its time stamp and quality, as the host passes it.</summary>
   public class aaVTQ
   {
   }

   /// <summary>State of a subscribed value.</summary>
   public enum aaDataStatus
   {
   }

   public enum aaSetDataResult
   {
      Successful,
   }

   /// <summary>The host's side of a subscription: told when values change.</summary>
   public interface IDataChangeCallback
   {
   }

   /// <summary>The host's factory of data objects.</summary>
   public interface IDataCreator
   {
   }

   /// <summary>Told the results of a write that completes later.</summary>
   public interface ISetDataResultsCallback
   {
   }

   /// <summary>A source of live values the host subscribes to and writes.</summary>
   public interface IDataProvider
   {
      void Initialize(IDataChangeCallback dataChangeCallback, IDataCreator aaDataCreator, bool readOnlyLicense);
      void Subscribe(string reference, string context, int userData, out int refHandle);
      void Activate(int refHandle);
      void Suspend(int refHandle);
      void Unsubscribe(int refHandle);
      void GetValue(int refHandle, out aaVTQ vtq, out aaDataStatus status, out string description);
      void SetValue(int refHandle, aaVTQ vtq, int arrayIndex, ref Guid userId, ref Guid verifierId, ISetDataResultsCallback callback, bool isUserVerified, out aaSetDataResult result);
      void SetValue(int refHandle, aaVTQ vtq, int arrayIndex, short quality, ref DateTime timestamp, ref Guid userId, ref Guid verifierId, ISetDataResultsCallback callback, bool isUserVerified, out aaSetDataResult result);
   }
}
