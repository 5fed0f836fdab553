namespace Configurator
{
    /// <summary>
    /// One feature named on the command line (/feature=Product:Feature).
    /// </summary>
    public class Feature
    {
        public Feature(string featureName)
        {
            FeatureName = featureName;
        }

        public string FeatureName { get; }
    }
}
