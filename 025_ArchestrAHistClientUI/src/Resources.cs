using System.Resources;

namespace ArchestrA.HistClient.UI
{
    /// <summary>The trend's user texts (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager s_resources = new ResourceManager("ArchestrA.HistClient.UI.Resources", typeof(Resources).Assembly);

        internal static string Historian_installation_problem
        {
            get { return s_resources.GetString("Historian_installation_problem"); }
        }
    }
}
