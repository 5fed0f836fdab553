using System;

namespace IWWPluginInterfaces
{
    /// <summary>
    /// Places a plug-in's feature among the features of its product (lower first).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class pluginFeatureOrderAttribute : Attribute
    {
        public pluginFeatureOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
