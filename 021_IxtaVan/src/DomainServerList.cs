/*
 * Builds a list of names that starts with the local machine name, then adds the domains reported
 * by the Win32 NetServerEnum API. Populate calls the API with info level 101, walks the returned
 * unmanaged buffer of SERVER_INFO_101 records, and copies each name into ServerNames. It also
 * traces the names as one line, and frees each buffer after reading it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace IxtaVan
{
    public class DomainServerList
    {
        /// <summary>
        /// Starts with the local machine name. Populate appends to this list, so a second call adds
        /// the same domains again.
        /// </summary>
        public List<string> ServerNames;

        public DomainServerList()
        {
            ServerNames = new List<string>();
            ServerNames.Add(Environment.MachineName);
        }

        [SecuritySafeCritical]
        public void Populate()
        {
            StringBuilder domainList = new StringBuilder("Domain list is: ");
            int            totalEntries = 0;
            int            resumeHandle = 0;
            IntPtr         bufferPointer = new IntPtr();

            do
            {
                // A preferred maximum length of -1 asks the API to allocate one buffer large
                // enough for every entry. The API fills bufferPointer and the counters passed by
                // ref.
                int result = WindowFunctions.NetServerEnum(null,
                                                           101,
                                                           out bufferPointer,
                                                           -1,
                                                           ref totalEntries,
                                                           ref resumeHandle,
                                                           WindowFunctions.SV_101_TYPES.SV_TYPE_DOMAIN_ENUM,
                                                           null,
                                                           0);
                if (result == 0 || result == 234 || totalEntries > 0)
                {
                    long tempBufferPointer = bufferPointer.ToInt64();
                    WindowFunctions.SERVER_INFO_101 serverInfo;

                    // Records lie back to back in the buffer, so the address advances by the
                    // marshaled struct size each time. For example, three entries are read at
                    // offsets 0, size and 2×size.
                    for (int i = 0; i < totalEntries; i++)
                    {
                        serverInfo = (WindowFunctions.SERVER_INFO_101)Marshal.PtrToStructure(new IntPtr(tempBufferPointer),
                                                                                             typeof(WindowFunctions.SERVER_INFO_101));
                        tempBufferPointer += Marshal.SizeOf(serverInfo);

                        string serverName = serverInfo.sv101_name;
                        domainList.Append(serverName + " ");
                        ServerNames.Add(serverName);
                    }
                }
                else
                {
                    Trace.WriteLine("Error returned from NetServerEnum = " + result.ToString(), TraceEventType.Information.ToString());
                }

                // The buffer is allocated by the API and is released here after every call. By
                // this point its names have already been copied into managed strings.
                WindowFunctions.NetApiBufferFree(bufferPointer);
            }
            while (totalEntries < resumeHandle && totalEntries != 0);

            Trace.WriteLine(domainList.ToString(), TraceEventType.Information.ToString());
        }
    }
}
