/*
 * Holds the foreground and background colours for alarms that have returned to normal, blue on
 * white by default, and persists them three ways: a binary pair of ARGB ints, an IXmlSerializable
 * element, and an XmlNode subtree. An instance built with an AlarmColor acts as a master, and
 * setting a colour copies it into the Ack and Unack RTN objects. Acknowledge and Unacknowledge
 * create those without an owner, so the copy stops there. Setter-based loads raise PropEvent;
 * ReadXml writes the fields directly and raises nothing.
 */
using System.Drawing;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class RTN : IXmlSerializable
    {
        private const string m_xmlElm_AlarmRTNColor = "AlarmRTN";

        public event PropertyEventHandler PropEvent;

        private Color m_BackGround = Color.White;
        private Color m_ForeGround = Color.Blue;
        private AlarmColor alarmColor = null;

        /// <summary>
        /// constructor
        /// </summary>
        public RTN() { }

        /// <summary>
        /// constructor
        /// </summary>
        public RTN(AlarmColor ac)
        {
            alarmColor = ac;
        }

        public virtual Color BackGround
        {
            get { return m_BackGround; }
            set
            {
                m_BackGround = value;
                // Forwarding comes before this instance's PropEvent, so the Ack and Unack copies
                // raise their own events first, and their owners relay those as PropEvent2.
                if (alarmColor != null)
                {
                    alarmColor.Ack.RTN.BackGround = value;
                    alarmColor.Unack.RTN.BackGround = value;
                }
                if (PropEvent != null)
                {
                    PropEvent();
                }

            }
        }

        public virtual Color ForeGround
        {
            get { return m_ForeGround; }
            set
            {
                m_ForeGround = value;
                if (alarmColor != null)
                {
                    alarmColor.Ack.RTN.ForeGround = value;
                    alarmColor.Unack.RTN.ForeGround = value;
                }
                if (PropEvent != null)
                {
                    PropEvent();
                }
            }
        }

        /// <summary>
        /// Writes background, then foreground, as ToArgb ints, the order Load reads them back. Any
        /// write error is swallowed, so a failed save can leave only the first value written.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            try
            {
                writer.Write(this.BackGround.ToArgb());
                writer.Write(this.ForeGround.ToArgb());
            }
            catch
            {
            }
        }

        public void Load(IBinaryReader reader)
        {
            try
            {
                // Each value goes through its setter, so it forwards and raises PropEvent. If the
                // second read fails, the background has already changed and the foreground keeps
                // its old value.
                this.BackGround = StringUtil.ConvertIntegerToColor((int)reader.ReadUInt32());
                this.ForeGround = StringUtil.ConvertIntegerToColor((int)reader.ReadUInt32());
            }
            catch
            {
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The wrapper element is named after the runtime type's full name, matching WriteXml.
            // ForeGround must come before BackGround because ReadStartElement checks element names
            // in order.
            reader.ReadStartElement(this.GetType().ToString());

            reader.ReadStartElement("ForeGround");
            m_ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());
            reader.ReadEndElement();

            reader.ReadStartElement("BackGround");
            m_BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
            reader.ReadEndElement();

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(this.GetType().ToString());
            writer.WriteElementString("ForeGround", StringUtil.ConvertColorToRGB(m_ForeGround));
            writer.WriteElementString("BackGround", StringUtil.ConvertColorToRGB(m_BackGround));
            writer.WriteEndElement();
        }

        public void LoadXML(XmlNode nodeIn)
        {
            XmlNode tmpNode;

            //RTN
            XmlNode nodeRTNColor = nodeIn.SelectSingleNode(m_xmlElm_AlarmRTNColor);
            // Missing AlarmRTN or colour elements leave the current colours as they are.
            if (nodeRTNColor != null)
            {
                //TextColor
                tmpNode = nodeRTNColor.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (tmpNode != null)
                {
                    this.ForeGround = AlarmColorConstant.GetColorFromXMLElement(tmpNode);
                }

                //BackGroundColor
                tmpNode = nodeRTNColor.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (tmpNode != null)
                {
                    this.BackGround = AlarmColorConstant.GetColorFromXMLElement(tmpNode);
                }

            }
        }

        public void SaveXML(XmlDocument doc, XmlNode nodeIn)
        {
            // Appends an AlarmRTN element holding the text colour, then the background colour,
            // which is the layout LoadXML looks for.
            XmlElement elm = doc.CreateElement(m_xmlElm_AlarmRTNColor);

            XmlElement elmSub = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
            Color color = this.ForeGround;
            AlarmColorConstant.CreateColorElement(doc, elmSub, color);
            elm.AppendChild(elmSub);

            elmSub = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
            color = this.BackGround;
            AlarmColorConstant.CreateColorElement(doc, elmSub, color);
            elm.AppendChild(elmSub);

            nodeIn.AppendChild(elm);
        }
    }
}
