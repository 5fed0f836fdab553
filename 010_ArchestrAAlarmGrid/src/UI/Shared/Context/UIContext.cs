using System.Collections;

using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Shared.Context
{
    /// <summary>
    /// Provide method of storing and retrieving context.
    /// </summary>
    public class UIContext : IContext
    {

        /// <summary>
        /// Store UI contexts.
        /// </summary>
        private Hashtable htParameter = new Hashtable();

        /// <summary>
        /// Constructor.
        /// </summary>
        public UIContext()
        {

        }

        /// <summary>
        /// IContext's AddParameter function.
        /// </summary>
        /// <param name="contextKey">context key</param>
        /// <param name="contextValue">value to add</param>
        public void AddParameter(string contextKey, object contextValue)
        {
            // Adding an existing key overwrites its value, so a key holds only the last value
            // added.
            if (htParameter.ContainsKey(contextKey))
            {
                htParameter[contextKey] = contextValue;
            }
            else
            {
                htParameter.Add(contextKey, contextValue);
            }
        }

        /// <summary>
        /// IContext's GetParameter function.
        /// </summary>
        /// <param name="contextKey">context key</param>
        /// <returns>the corresponding value of contextKey. Null if not found.</returns>
        public object GetParameter(string contextKey)
        {
            // A key never added and a key stored with a null value both return null, so callers
            // cannot tell the two apart.
            if (htParameter.ContainsKey(contextKey))
            {
                return htParameter[contextKey];
            }
            return null;
        }

        /// <summary>
        /// IContext's DeleteParameter function.
        /// </summary>
        /// <param name="contextKey">context key to delete</param>
        public void DeleteParameter(string contextKey)
        {
            if (htParameter.ContainsKey(contextKey))
            {
                htParameter.Remove(contextKey);
            }
        }

        /// <summary>
        /// IContext's DeleteAllParamters function.
        /// </summary>
        public void DeleteAllParamters()
        {
            htParameter.Clear();
        }

        /// <summary>
        /// IContext's SetLastError function.
        /// </summary>
        /// <param name="errorMsg"></param>
        public void SetLastError(string errorMsg)
        {
            // The last error is stored as an ordinary entry, so DeleteAllParamters also clears it
            // and GetContextCount includes it.
            AddParameter(ContextKey.LastError.ToString(), errorMsg);
        }

        /// <summary>
        /// IContext's GetLastError function.
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            object ret = GetParameter(ContextKey.LastError.ToString());
            {
                if( ret != null )
                    return ret.ToString();
                // A missing error gives an empty string, never null.
                return "";
            }
        }
        /// <summary>
        /// Function to return the number of key-value pairs stored in Context.
        /// </summary>
        /// <returns>If return value is 0, then there is no KeyValue pair.</returns>
        public int GetContextCount()
        {
            return this.htParameter.Count;
        }
    }
}
