using System.Collections.Generic;
using ArchestrA.AlarmGrid.UI.Action;
using System.Drawing;
using System.Xml.Serialization;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Xml;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Alarm Color Property
    /// </summary>
    /// <remarks>
    /// Base class for the alarm color properties
    /// </remarks> 
    public abstract class AlarmColorProperty : IXmlSerializable
    {

        #region Member Variables
        /// <summary>
        /// Every list is 1-based: index 0 is never read or written by the loops, which run from 1
        /// to State.Length - 1.
        /// </summary>
        private StringList m_State;
        private IntList m_ToPri;
        private IntList m_FromPri;
        private ColorList m_BackGround;
        private ColorList m_ForeGround;
        private string xmlElm_AlarmState;

        /// <summary>
        /// Occurs when [prop event].
        /// </summary>
        public event PropertyEventHandler PropEvent;
        #endregion

        /// <summary>
        /// Initializes the properties.
        /// </summary>
        public abstract void InitializeProperties();

        #region Methods
        /// <summary>
        /// Forwards any list change to subscribers; AlarmColor debounces these events.
        /// </summary>
        void PropertyChange()
        {
            if (PropEvent != null)
            {
                PropEvent();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public StringList State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        /// <summary>
        /// Gets or sets from pri.
        /// </summary>
        /// <value>From pri.</value>
        public IntList FromPri
        {
            get { return m_FromPri; }
            set { m_FromPri = value; }
        }

        /// <summary>
        /// Gets or sets to pri.
        /// </summary>
        /// <value>To pri.</value>
        public IntList ToPri
        {
            get { return m_ToPri; }
            set { m_ToPri = value; }
        }

        /// <summary>
        /// Gets or sets the back ground.
        /// </summary>
        /// <value>The back ground.</value>
        public virtual ColorList BackGround
        {
            get { return m_BackGround; }
            set { m_BackGround = value; }
        }

        /// <summary>
        /// Gets or sets the fore ground.
        /// </summary>
        /// <value>The fore ground.</value>
        public virtual ColorList ForeGround
        {
            get { return m_ForeGround; }
            set { m_ForeGround = value; }
        }
        #endregion

        /// <summary>
        /// Initializes properties.
        /// </summary>
        /// <param name="itemsCount">The items count.</param>
        public void InitializeProperties(int itemsCount)
        {
            // Replaces all lists, so handlers attached to the old lists stay on them. Must run
            // before any Save, Load or XML call.
            m_BackGround = new ColorList(itemsCount);
            m_ForeGround = new ColorList(itemsCount);
            m_FromPri = new IntList(itemsCount);
            m_State = new StringList(itemsCount);
            m_ToPri = new IntList(itemsCount);

            m_State.PropEvent += new PropertyEventHandler(PropertyChange);
            m_ToPri.PropEvent += new PropertyEventHandler(PropertyChange);
            m_FromPri.PropEvent += new PropertyEventHandler(PropertyChange);
            m_BackGround.PropEvent += new PropertyEventHandler(PropertyChange);
            m_ForeGround.PropEvent += new PropertyEventHandler(PropertyChange);
        }

        /// <summary>
        /// Saves the specified alarm color property into the binary writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Save(IBinaryWriter writer)
        {
            try
            {
                // Per slot the record is FromPri, State, ToPri, BackGround, ForeGround; Load reads
                // the same sequence.
                for (int i = 1; i < this.State.Length; i++)
                {
                    writer.Write(this.FromPri[i]);
                    writer.Write(this.State[i]);
                    writer.Write(this.ToPri[i]);
                    writer.Write(StringUtil.ConvertColorToInteger(this.BackGround[i]));
                    writer.Write(StringUtil.ConvertColorToInteger(this.ForeGround[i]));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the specified alarm color property from the binary writer.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void Load(IBinaryReader reader)
        {
            try
            {
                for (int i = 1; i < this.State.Length; i++)
                {
                    // The first FromPri must be 1, as a format check. Otherwise loading stops
                    // before anything is assigned and the defaults stay.
                    if (i == 1)
                    {
                        int value = reader.ReadInt32();
                        if (value != 1)
                        {
                            return;
                        }
                        else
                        {

                            this.FromPri[i] = value;
                        }
                    }
                    else
                    {
                        this.FromPri[i] = reader.ReadInt32();
                    }
                    this.State[i] = reader.ReadString();
                    this.ToPri[i] = reader.ReadInt32();
                    this.BackGround[i] = StringUtil.ConvertIntegerToColor(reader.ReadInt32());
                    this.ForeGround[i] = StringUtil.ConvertIntegerToColor(reader.ReadInt32());
                }
            }
            catch
            {
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Returns an <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.
        /// </returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The element name is the runtime type's full name, so renaming or moving a subclass
            // breaks XML saved earlier.
            reader.ReadStartElement(GetType().ToString());

            // Child elements must appear in exactly this order, since ReadStartElement checks each
            // name in turn.
            for (int i = 1; i < this.State.Length; i++)
            {
                reader.ReadStartElement("ForeGround_" + i.ToString());
                m_ForeGround[i] = StringUtil.ConvertRGBToColor(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("BackGround_" + i.ToString());
                m_BackGround[i] = StringUtil.ConvertRGBToColor(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("FromPri_" + i.ToString());
                m_FromPri[i] = int.Parse(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("State_" + i.ToString());
                m_State[i] = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadStartElement("ToPri_" + i.ToString());
                m_ToPri[i] = int.Parse(reader.ReadString());
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(GetType().ToString());

            for (int i = 1; i < this.State.Length; i++)
            {
                writer.WriteElementString("ForeGround_" + i.ToString(), StringUtil.ConvertColorToRGB(m_ForeGround[i]));
                writer.WriteElementString("BackGround_" + i.ToString(), StringUtil.ConvertColorToRGB(m_BackGround[i]));
                writer.WriteElementString("FromPri_" + i.ToString(), m_FromPri[i].ToString());
                writer.WriteElementString("State_" + i.ToString(), m_State[i]);
                writer.WriteElementString("ToPri_" + i.ToString(), m_ToPri[i].ToString());
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets XML name of alarm state
        /// </summary>
        /// <value>Alarm state name</value>
        public string XmlAlarmStateName
        {
            set
            {
                this.xmlElm_AlarmState = value;
            }
        }

        /// <summary>
        /// Loads the XML.
        /// </summary>
        /// <param name="nodeIn">The node in.</param>
        public void LoadXML(XmlNode nodeIn)
        {
            // Only colours are read here; a missing state or colour node keeps the current value.
            for (int i = 1; i < this.State.Length; i++)
            {
                // Nodes are named with the state prefix plus the slot number, for example
                // prefix+"1"; the prefix must be set through XmlAlarmStateName first.
                XmlNode stateNode = nodeIn.SelectSingleNode(this.xmlElm_AlarmState + i.ToString());
                if (stateNode != null)
                {
                    XmlNode textNode = stateNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                    if (textNode != null)
                    {
                        m_ForeGround[i] = AlarmColorConstant.GetColorFromXMLElement(textNode);
                    }
                    textNode = stateNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                    if (textNode != null)
                    {
                        m_BackGround[i] = AlarmColorConstant.GetColorFromXMLElement(textNode);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="nodeIn">The node in.</param>
        public void SaveXML(XmlDocument doc, XmlNode nodeIn)
        {
            for (int i = 1; i < this.State.Length; i++)
            {
                XmlElement stateNode = doc.CreateElement(this.xmlElm_AlarmState + i.ToString());
                XmlElement colorNode = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
                Color color = this.m_ForeGround[i];
                AlarmColorConstant.CreateColorElement(doc, colorNode, color);
                stateNode.AppendChild(colorNode);

                colorNode = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
                color = this.BackGround[i];
                AlarmColorConstant.CreateColorElement(doc, colorNode, color);
                stateNode.AppendChild(colorNode);
                nodeIn.AppendChild(stateNode);
            }
        }

        /// <summary>
        /// sets the from and to priority limits from the provided list
        /// </summary>
        /// <param name="limitValues">list of limit values</param>
        public void SetFromAndToPriorityLimits(List<int> limitValues)
        {
            // limitValues[k] is the lower bound for slot k+2. Fewer values than State.Length-2
            // throw ArgumentOutOfRangeException.
            if (limitValues.Count > 0)
            {
                for (int i = 2; i < this.State.Length; i++)
                {
                    int limit = limitValues[i - 2];
                    m_FromPri[i] = limit;
                    // Each slot ends just below the next one's start; for example limits 250 and
                    // 500 give 1–249, 250–499, 500–... . The ToPri of the last slot is left
                    // unchanged.
                    m_ToPri[i - 1] = limit - 1;
                }
            }
        }

        #endregion

    }
}
