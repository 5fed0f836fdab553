using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.UI.Action;
using ArchestrA.AlarmGrid.Common.Log;
using System.Xml;
using System.Timers;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Keeps track of all the color information needed for alarm rows.
    /// </summary>
    /// <remarks>
    /// This class contains all the nessesary information about the colors of the rows of the Alarm Client based on
    /// different states of the alarm manager.
    /// </remarks> 
    public class AlarmColor : System.Xml.Serialization.IXmlSerializable, IDisposable
    {

        #region Member Variables

        #region XML File Element Names
        /// <summary>
        /// The PriorityRange element holds attributes From_2, From_3 and so on, giving the lower
        /// priority bound of each colour row after the first.
        /// </summary>
        private const string m_xmlElm_PriorityRange = "PriorityRange";
        private const string m_xmlAttr_Limit = "From_";
        #endregion

        private IntList2 m_Range;
        private Acknowledge m_Acknowledge;
        private RTN m_RTN;
        private Unacknowledge m_Unacknowledge;
        private Flash m_Flash;

        /// <summary>
        /// Occurs when [color event].
        /// </summary>
        public event ColorEventHandler ColorEvent;

        /// <summary>
        /// Debounces change notifications: each property change restarts a 200 ms one-shot, so a
        /// burst of edits raises ColorEvent once.
        /// </summary>
        private System.Timers.Timer timer;

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmColor"/> class.
        /// </summary>
        public AlarmColor()
        {
            timer = new System.Timers.Timer(200.0);
            timer.Enabled = false;
            timer.Elapsed += new ElapsedEventHandler(this.TimerTicker);

            m_Acknowledge = new Acknowledge(this);
            m_Flash = new Flash();
            m_RTN = new RTN(this);
            m_Unacknowledge = new Unacknowledge(this);

            // Initialize must run before IntList2 is built and before the handlers are attached,
            // because InitializeProperties creates the lists those depend on.
            this.Initialize();
            m_Range = new IntList2(this);

            m_Acknowledge.PropEvent += new PropertyEventHandler(PropertyChange);
            m_Unacknowledge.PropEvent += new PropertyEventHandler(PropertyChange);

            m_Acknowledge.PropEvent2 += new PropertyEventHandler(PropertyChange);
            m_Unacknowledge.PropEvent2 += new PropertyEventHandler(PropertyChange);

            m_Flash.PropEvent += new PropertyEventHandler(PropertyChange);
            m_RTN.PropEvent += new PropertyEventHandler(PropertyChange);
        }

        private void TimerTicker(object sender, ElapsedEventArgs e)
        {
            // Disabled first so the timer fires only once per burst. Elapsed runs on a thread-pool
            // thread, so ColorEvent handlers are not on the UI thread.
            timer.Enabled = false;
            if (ColorEvent != null)
            {
                ColorEvent(ColorProperties.AlarmColor);
            }
        }

        void PropertyChange()
        {
            // Toggling Enabled off and on restarts the 200 ms interval.
            timer.Enabled = false;
            timer.Enabled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <value>The range.</value>
        public IntList2 Range
        {
            get { return m_Range; }
        }

        /// <summary>
        /// Gets the ack.
        /// </summary>
        /// <value>The ack.</value>
        public Acknowledge Ack
        {
            get { return m_Acknowledge; }
        }

        /// <summary>
        /// Gets the RTN.
        /// </summary>
        /// <value>The RTN.</value>
        public RTN RTN
        {
            get { return m_RTN; }
        }

        /// <summary>
        /// Gets the unack.
        /// </summary>
        /// <value>The unack.</value>
        public Unacknowledge Unack
        {
            get { return m_Unacknowledge; }
        }

        /// <summary>
        /// Gets the flash.
        /// </summary>
        /// <value>The flash.</value>
        public Flash Flash
        {
            get { return m_Flash; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            this.Ack.InitializeProperties();
            this.Unack.InitializeProperties();
            this.Flash.InitializeProperties();
        }

        /// <summary>
        /// Saves the specified alarm color into the binary writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Save(IBinaryWriter writer)
        {
            // Errors are swallowed, so a partial write leaves a truncated stream. The order Ack,
            // Unack, Flash, RTN must match Load.
            try
            {
                this.Ack.Save(writer);
                this.Unack.Save(writer);
                this.Flash.Save(writer);
                this.RTN.Save(writer);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the specified alarm color from the binary writer.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void Load(IBinaryReader reader)
        {
            // The read order must match Save. Any exception stops loading silently and leaves the
            // remaining sections at their current values.
            try
            {
                this.Ack.Load(reader);
                this.Unack.Load(reader);
                this.Flash.Load(reader);
                this.RTN.Load(reader);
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
            // The XML order is Ack, Flash, RTN, Unack, which differs from the binary order;
            // ReadXml and WriteXml must stay in step.
            reader.ReadStartElement("AlarmColor");

            this.Ack.ReadXml(reader);
            this.Flash.ReadXml(reader);
            this.RTN.ReadXml(reader);
            this.Unack.ReadXml(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // No AlarmColor wrapper element is written here, while ReadXml expects one; the
            // caller's serializer supplies the outer element.
            this.Ack.WriteXml(writer);
            this.Flash.WriteXml(writer);
            this.RTN.WriteXml(writer);
            this.Unack.WriteXml(writer);
        }

        /// <summary>
        /// Loads the XML.
        /// </summary>
        /// <param name="nodeIn">The node in.</param>
        public void LoadXML(XmlNode nodeIn)
        {
            this.RTN.LoadXML(nodeIn);
            this.Ack.LoadXML(nodeIn);
            this.Unack.LoadXML(nodeIn);
            this.Flash.LoadXML(nodeIn);

            // The limits are applied after the colours are loaded, because they overwrite FromPri
            // and ToPri, which the colour load leaves as they are.
            this.LoadAndSetPriorityLimits(nodeIn);
        }

        /// <summary>
        /// Loads the and sets priority limits.
        /// </summary>
        /// <param name="nodeIn">The node in.</param>
        private void LoadAndSetPriorityLimits(XmlNode nodeIn)
        {
            XmlNode nPriorityRange = nodeIn.SelectSingleNode(m_xmlElm_PriorityRange);
            List<int> limitValues = new List<int>();
            int idx = 1;
            if (nPriorityRange != null)
            {
                // Attributes are read in document order, not by their From_ number. Each value
                // must be strictly above the previous one, starting above 1; for example 250, 500,
                // 750.
                foreach (XmlNode node in nPriorityRange.Attributes)
                {
                    if ((node != null) && !String.IsNullOrEmpty(node.Value))
                    {
                        // A non-numeric value throws FormatException out of LoadXML.
                        int val = Int32.Parse(node.Value);
                        if (val <= idx)
                        {
                            string warningMessage = string.Format("AlarmClient: Alarm priority value of {0} ('{1}') must not be less than the value of ('{2}')", node.Name, val, idx);
                            Logger.GetLog().Warn(warningMessage);
                            // On the first out-of-order value the whole range is abandoned, and
                            // the limits keep their earlier values.
                            return;
                        }

                        idx = val;
                        limitValues.Add(val);
                    }
                }

                // RTN is not given the limits.
                this.Ack.SetFromAndToPriorityLimits(limitValues);
                this.Unack.SetFromAndToPriorityLimits(limitValues);
                this.Flash.SetFromAndToPriorityLimits(limitValues);
            }
        }

        /// <summary>
        /// Saves the XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="nodeIn">The node in.</param>
        public void SaveXML(XmlDocument doc, XmlNode nodeIn)
        {
            this.RTN.SaveXML(doc, nodeIn);
            this.Ack.SaveXML(doc, nodeIn);
            this.Unack.SaveXML(doc, nodeIn);
            this.Flash.SaveXML(doc, nodeIn);

            XmlElement priorityRangeNode = doc.CreateElement(m_xmlElm_PriorityRange);
            // Slot 1 always starts at priority 1, so only slots 2 and up are written; the limits
            // come from Ack alone.
            for (int i = 2; i < this.Ack.State.Length; i++)
            {
                XmlAttribute attr = doc.CreateAttribute(m_xmlAttr_Limit + i.ToString());
                attr.Value = this.Ack.FromPri[i].ToString();
                priorityRangeNode.Attributes.SetNamedItem(attr);
            }

            nodeIn.AppendChild(priorityRangeNode);
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <remarks></remarks>
        public void Dispose()
        {
        }
        #endregion
    }
}
