/*
 * Typed wrapper over the aaServers collection that restricts it to RTTServer. Every method
 * delegates to the base implementation. Where the base returns a general server object, the result
 * is cast to RTTServer with as. A stored object that is not an RTTServer therefore comes back as
 * null from GetServer, ItemByIndex and Add, exactly like a missing one.
 */
using ElleLix.HistClient.Database;

namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// Collection of RTT servers.
    /// </summary>
    public class RTTServers : aaServers
    {
        /// <summary>
        /// Both flags are passed unchanged to aaServers.
        /// </summary>
        public RTTServers(bool persist, bool enableHist) : base(persist, enableHist)
        {
        }

        /// <summary>
        /// Adds an RTTServer object to the collection.
        /// </summary>
        /// <param name="rtServer">RTTServer object being added</param>
        /// <returns>true if add was successful, false if server already exists in list</returns>
        public bool AddServer(RTTServer rtServer)
        {
            // Accepts only RTTServer instances; the check for an existing entry and the actual
            // insertion are done by the base.
            return base.AddServer(rtServer);
        }//AddServer

        /// <summary>
        /// Gets an RTTServer object based on its name.
        /// </summary>
        /// <param name="name">name of the server</param>
        /// <returns>RTTServer object if it exists within the collection, null otherwise</returns>
        new public RTTServer GetServer(string name)
        {
            // A name not found and an entry that is not an RTTServer both give null.
            return base.GetServer(name) as RTTServer;
        }//GetServer

        /// <summary>
        /// Updates an existing RTTServer object.
        /// </summary>
        /// <param name="rtServer">reference to updated RTTServer object</param>
        /// <returns>true if the object is in the collection, false otherwise</returns>
        new public bool Update(RTTServer rtServer)
        {
            return base.Update(rtServer);
        }//Update

        /// <summary>
        /// Returns the nth element of the collection.
        /// </summary>
        /// <param name="index">position within the collection</param>
        /// <returns>desired RTTServer object or null if the index is out of bounds</returns>
        new public RTTServer ItemByIndex(int index)
        {
            // An out-of-range index and a non-RTTServer item both yield null.
            return base.ItemByIndex(index) as RTTServer;
        }//ItemByIndex

        /// <summary>
        /// Creates an instance of an aaTag from servername and tagname
        /// </summary>
        /// <param name="serverName">name of the tag's server</param>
        /// <param name="tagName">name of the tag</param>
        /// <param name="bObeyAutoConnect">if more than one remote server share a common tag name, 
        /// returned value can be uncertain if 'bObeyAutoConnect' is true, you will get the tag
        /// that comes from an AutoConnect server
        ///            if 'bObeyAutoConnect' is false, you will get what ever you found first
        /// </param>
        /// <returns>An aaTag object or null if the tag information can not be found</returns>
        new public aaTag CreateTag(string serverName, string tagName, bool bObeyAutoConnect)
        {
            // Passes all three arguments through; the choice between servers sharing a tag name is
            // made in the base.
            return base.CreateTag(serverName, tagName, bObeyAutoConnect);
        }//CreateTag

        /// <summary>
        /// Adds a server to the collection with a specified name.
        /// </summary>
        /// <param name="name">name of the new server</param>
        /// <returns>the new server if the add was successful, null otherwise</returns>
        new public RTTServer Add(string name)
        {
            // Passes false as the second argument of the base Add; a null result means the base
            // did not produce an RTTServer.
            return base.Add(name, false) as RTTServer;
        }//Add
    }//class RTTServers
}//namespace ArchestrA.HistClient.UI
