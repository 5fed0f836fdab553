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
    }
}
