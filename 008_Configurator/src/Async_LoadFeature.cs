/*
 * Pairs a plugin's LoadFeature delegate with its product and feature names, and later holds the
 * IAsyncResult from BeginInvoke so the asynchronous call can be ended.
 */
using System;

namespace Configurator
{
    class Async_LoadFeature
    {
        public delegate void   CallLoadFeature();
        public CallLoadFeature CallLoad = null;
        public String          m_ProductName = null;
        public String          m_FeatureName = null;
        public IAsyncResult    iaclf = null;

        public Async_LoadFeature(CallLoadFeature _clf, String _prod, String _feat)
        {
            CallLoad      = _clf;
            m_ProductName = _prod;
            m_FeatureName = _feat;
        }
    }
}
