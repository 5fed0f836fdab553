/*
 * Queries one volume root once, at construction, for three things: its label, whether
 * GetVolumeInformation succeeds for it, and whether its root directory lists any files.
 * readVolName fills the label, the two flags and the file list in one pass. The read-only
 * properties then report those cached results without touching the drive again.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;

namespace IxtaVan
{
        public class CDVolumeReader
        {
            String CDVolume;

            /// <summary>
            /// Stays null if Directory.GetFiles throws, so VolumeFiles can return null even after
            /// construction.
            /// </summary>
            string[] files=null;
            bool volumeAvailable;
            bool volumeHasFiles;

            /// <summary>
            /// The root path passed to both GetVolumeInformation and Directory.GetFiles. Only the
            /// one-argument constructor sets it.
            /// </summary>
            String volume = "";
            
            [DllImport("Kernel32.dll", EntryPoint = "GetVolumeInformation", SetLastError = true)]
            public static extern int GetVolumeInformation(string RootPath, StringBuilder VolumeNameBuffer, int VolNameBuffSize, ref int VolumeSerNo, ref int MaxComponentLength, ref int FileSystemFlags, StringBuilder FileSystemNameBuffer, int FileSysBuffSize);

            [SecuritySafeCritical]
            public CDVolumeReader(String vol)
            {
                volume = vol;
                CDVolume = readVolName();
            }
            
            [SecuritySafeCritical]
            public CDVolumeReader()
            {
                CDVolume = readVolName();
            }

            [SecuritySafeCritical]
            private string readVolName()
            {
                int RetVal = 0;
                // The serial number, maximum component length, flags and file-system name are
                // requested but not kept. Only the label is returned.
                int VSerNo=0 , MComLen=0  , FileSysFlags = 0;
                int VNameBufferSize=1024 , FSNameBufferSize= 1024;

                StringBuilder VName=new StringBuilder(1024,1024);
                StringBuilder FSName = new StringBuilder(1024, 1024);

                RetVal = GetVolumeInformation(volume, VName, VNameBufferSize, ref VSerNo, ref MComLen, ref FileSysFlags, FSName , FSNameBufferSize );
                // The Win32 call returns zero on failure, which marks the volume unavailable.
                if (RetVal.Equals(0))
                {
                    volumeAvailable = false;
                }

                else
                {
                    volumeAvailable = true;
                }

                try
                {
                    // Lists only the files directly in the root, not those in subfolders. Any
                    // exception here, such as from an unready drive or a bad path, is caught below
                    // and counts as having no files.
                    files = Directory.GetFiles(volume);
                    if (!files.Length.Equals(0))
                    {
                        volumeHasFiles = true;
                    }
                    else
                    {
                        volumeHasFiles = false;
                    }
                }
                catch
                {
                    volumeHasFiles = false;
                }
                // The label is returned even when volumeAvailable is false.
                return VName.ToString();
            }
           

            public String WorkingDirVolume
            {
                get
                {
                    return CDVolume;
                }
            }
            public bool VolAvailable
            {
                get
                {
                    return volumeAvailable;
                }
            }
            public bool VolHasFiles
            {
                get
                {
                    return volumeHasFiles;
                }
            }
            public String[] VolumeFiles
            {
                get
                {
                    return files;
                }
            }
            


        }
}
