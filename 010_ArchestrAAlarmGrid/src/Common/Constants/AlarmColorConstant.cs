/*
 * Converts colors to and from XML. GetColorFromXMLElement reads the R, G and B attributes into an
 * opaque Color, and CreateColorElement writes them back; both use the shared attribute-name
 * fields. Alpha is never stored, so colors always read back with alpha 255.
 */
using System;
using System.Xml;
using System.Drawing;

namespace ArchestrA.AlarmGrid.Common.Constants
{
    internal class AlarmColorConstant
    {
        internal static string m_xmlElm_Colors = "Colors";
        internal static string m_xmlElm_EventColor = "Event";
        internal static string m_xmlElm_HeadingColor = "Heading";
        internal static string m_xmlElm_WindowColor = "WindowColor";
        internal static string m_xmlElm_TextColor = "TextColor";
        internal static string m_xmlElm_BackGroundColor = "BackGroundColor";
        internal static string m_xmlElm_FlashUnAckAlarms = "FlashUnAckAlarms";
        internal static string m_xmlElm_ShelveColor = "ShelveColor";
        /// <summary>
        /// Attribute names shared by the reader and the writer; changing one makes XML saved
        /// earlier read that channel as 0.
        /// </summary>
        internal static string m_xmlAttr_Color_R = "R";
        internal static string m_xmlAttr_Color_G = "G";
        internal static string m_xmlAttr_Color_B = "B";

        private AlarmColorConstant()
        {
        }

        internal class ExceptionConstant
        {
            public const string ALARM_COLOR_NULL = "The AlarmColor property of AlarmControlGrid control is null.";

            private ExceptionConstant() { }
        }

        /// <summary>
        /// A missing or empty attribute leaves its channel at 0, so R="255" alone gives
        /// (255,255,0,0), which is opaque red. Non-numeric text makes Int32.Parse throw, and values
        /// outside 0 to 255 make Color.FromArgb throw.
        /// </summary>
        internal static Color GetColorFromXMLElement(System.Xml.XmlNode nodeIn)
        {
            int iR = 0;
            int iG = 0;
            int iB = 0;
             
            XmlNode nodeR = nodeIn.Attributes.GetNamedItem(m_xmlAttr_Color_R);
            if (nodeR != null && string.IsNullOrEmpty(nodeR.Value) == false)
            {
                iR = Int32.Parse(nodeR.Value);
            }

            XmlNode nodeG = nodeIn.Attributes.GetNamedItem(m_xmlAttr_Color_G);
            if (nodeG != null && string.IsNullOrEmpty(nodeG.Value) == false)
            {
                iG = Int32.Parse(nodeG.Value);
            }

            XmlNode nodeB = nodeIn.Attributes.GetNamedItem(m_xmlAttr_Color_B);
            if (nodeB != null && string.IsNullOrEmpty(nodeB.Value) == false)
            {
                iB = Int32.Parse(nodeB.Value);
            }

            return Color.FromArgb(255, iR, iG, iB);
        }

        /// <summary>
        /// SetNamedItem replaces any attribute with the same name, so repeated calls leave a single
        /// R, G and B. Channels are written as decimal strings from 0 to 255.
        /// </summary>
        internal static void CreateColorElement(XmlDocument doc, XmlNode nodeIn, Color color)
        {
            XmlAttribute attrR = doc.CreateAttribute(m_xmlAttr_Color_R);
            attrR.Value = color.R.ToString();
            nodeIn.Attributes.SetNamedItem(attrR);

            XmlAttribute attrG = doc.CreateAttribute(m_xmlAttr_Color_G);
            attrG.Value = color.G.ToString();
            nodeIn.Attributes.SetNamedItem(attrG);

            XmlAttribute attrB = doc.CreateAttribute(m_xmlAttr_Color_B);
            attrB.Value = color.B.ToString();
            nodeIn.Attributes.SetNamedItem(attrB);
        }
    }
}
