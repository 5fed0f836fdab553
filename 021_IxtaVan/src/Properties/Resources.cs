using System.Drawing;
using System.Resources;

namespace IxtaVan.Properties
{
    /// <summary>
    /// The images of the part's resources (IxtaVan.Properties.Resources.resources).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("IxtaVan.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap warning { get { return (Bitmap)ResourceManager.GetObject("warning"); } }
        internal static Bitmap trash { get { return (Bitmap)ResourceManager.GetObject("trash"); } }
        internal static Bitmap repair { get { return (Bitmap)ResourceManager.GetObject("repair"); } }
        internal static Bitmap information { get { return (Bitmap)ResourceManager.GetObject("information"); } }
        internal static Bitmap custom { get { return (Bitmap)ResourceManager.GetObject("custom"); } }
        internal static Bitmap _518x58_Galleto_Strip { get { return (Bitmap)ResourceManager.GetObject("_518x58_Galleto_Strip"); } }
    }
}
