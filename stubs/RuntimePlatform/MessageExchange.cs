// Stand-in for the runtime platform's message exchange interfaces: the site a runtime object is hosted
// in, and the supervisory connection through which the object reads and writes attributes by reference.
// The host program (stubs/RuntimeHost) implements them.
using ArchestrA.Core;

namespace ArchestrA.MessageExchange
{
    /// <summary>Names one attribute property of the hosting object.</summary>
    public struct AttributeHandle
    {
        public short shPrimitiveId;
        public short shAttributeId;
        public short shPropertyId;
    }

    /// <summary>An attribute reference ("me.Attribute" or "Tag.Attribute") and the tag that "me" stands for.</summary>
    public class MxReference
    {
        public string FullReferenceString;
        public string Context;
    }

    public interface IPrimitiveRuntimeSite2
    {
        /// <summary>Puts the value of the attribute property the handle names into the value given.</summary>
        void GetAttribute(ref AttributeHandle handle, MxValue value);
        void PutMxStatusArrayItem(short attributeId, int index, MxStatus status);
        MxStatus GetMxStatusArrayItem(short attributeId, int index);
    }

    public interface IMxConnectionAccess
    {
        /// <summary>Hands out the site's supervisory connection.</summary>
        void GetMxConnection(out object connection);
    }

    public interface IMxSupervisoryConnection
    {
        /// <summary>Registers a reference and returns its id (never 0); write statuses go to the status element named.</summary>
        int SupervisoryRegisterReference(MxReference reference, bool activateOnly, bool writeStatusToElement, string statusElementReference);
        void SupervisoryUnregisterReference(int id);
        IMxValue SupervisoryGetAttribute(int id, out short quality, out MxStatus status);
        void SupervisorySetAttribute(int id, MxValue value, out MxStatus status);
    }
}
