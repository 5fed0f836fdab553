using System;

namespace IxtaVan
{
    /// <summary>
    /// The result code of one failed package install, kept in the MSIERRORS list for the completion page.
    /// </summary>
    [Serializable]
    public class MsiResult
    {
        public uint Result;
    }
}
