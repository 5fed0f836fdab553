/*
 * Decides whether the drive holding a folder path is unsuitable, treating removable, network,
 * optical and rootless drives as bad. BadDrive is the only place that sets InstallDriveInfo and
 * InstallDriveType, so it must be called before those properties mean anything.
 */
using System;
using System.IO;

namespace IxtaVan
{
class CheckDriveType
{
        public CheckDriveType(String _folderpath)
        {
            FolderPath = _folderpath;
        }
        
        String FolderPath;
        /// <summary>
        /// Until BadDrive gets a DriveInfo, these keep their defaults of DriveType.Unknown and
        /// null.
        /// </summary>
        DriveType DType;
        DriveInfo DInfo;
        public DriveInfo InstallDriveInfo
        {
            get { return DInfo; }
        }
        
        public DriveType InstallDriveType
        {
            get { return DType; }
        }
        public bool BadDrive()
        {
            String drivename = null;
            try
            {
                // Takes the root of the path, so C:\Program Files gives C:\. Any exception from a
                // malformed path counts as a bad drive.
                drivename = Path.GetPathRoot(FolderPath);
            }
            catch (Exception)
            {
                return true;
            }

            DriveInfo Dinfo = null;
            try
            {
                // A root that DriveInfo rejects, such as null, throws here and is also reported as
                // a bad drive.
                Dinfo = new DriveInfo(drivename);
            }
            catch (Exception)
            {
                return true;
            }

            DriveType Dtype = Dinfo.DriveType;
            DType = Dtype;
            DInfo = Dinfo;
            // Fixed, Ram and Unknown drive types fall through every check and return false.
            if (Dtype == DriveType.Removable)
                    return true;
             if (Dtype == DriveType.Network)
                    return true;
             if (Dtype == DriveType.CDRom)
                    return true;
             if (Dtype == DriveType.NoRootDirectory)
                    return true;
           
             return false;
        }
    }

    
}
