/*
 * Holds the foreground and background colours for the grid heading and saves or loads both as XML
 * attributes. Setting either colour through its property raises ColorEvent tagged
 * ColorProperties.HeadingColor so listeners can react. ReadXml assigns the fields directly, so
 * deserializing does not raise the event.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;
    using System.Drawing;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using ArchestrA.AlarmGrid.Common.Util;
    using ArchestrA.AlarmGrid.UI.Action;
    using ArchestrA.AlarmGrid.Common.Constants;
    public class HeadingColor : IXmlSerializable, IDisposable
    {
        #region events
        private ColorEventHandler m_ColorEvent;
        public event ColorEventHandler ColorEvent
        {
            // Lock-free subscription: combine the new handler with the delegate just read, and
            // publish it only if CompareExchange finds the field unchanged. Otherwise the loop
            // repeats with the newer delegate, so concurrent subscribers never overwrite each
            // other.
            add
            {
                ColorEventHandler OldValue;
                ColorEventHandler tmpValue;
                do
                {
                    OldValue = m_ColorEvent;
                    ColorEventHandler NewValue = (ColorEventHandler)System.Delegate.Combine(OldValue, value);
                    tmpValue = System.Threading.Interlocked.CompareExchange<ColorEventHandler>(ref m_ColorEvent, NewValue, OldValue);
                } while (tmpValue != OldValue);
            }

            // Mirror of add with Delegate.Remove. Removing an unknown handler leaves the list as
            // it is.
            remove
            {
                ColorEventHandler OldValue;
                ColorEventHandler tmpValue;
                do
                {
                    OldValue = m_ColorEvent;
                    ColorEventHandler NewValue = (ColorEventHandler)System.Delegate.Remove(OldValue, value);
                    tmpValue = System.Threading.Interlocked.CompareExchange<ColorEventHandler>(ref m_ColorEvent, NewValue, OldValue);
                } while (tmpValue != OldValue);
            }
        }
        #endregion

        /// <summary>
        /// Heading defaults are a gray background and a black foreground.
        /// </summary>
        Color m_BackGround = Color.Gray;
        public Color BackGround
        {
            get { return this.m_BackGround; }
            set 
            { 
                this.m_BackGround = value;
                if (m_ColorEvent != null)
                {
                    m_ColorEvent(ColorProperties.HeadingColor);
                }
            }
        }
        Color m_ForeGround = Color.Black;
        public Color ForeGround
        {
            get { return this.m_ForeGround; }
            set 
            { 
                this.m_ForeGround = value;
                if (m_ColorEvent != null)
                {
                    m_ColorEvent(ColorProperties.HeadingColor);
                }
            }
        }

        /// <summary>
        /// Reassigns the same gray and black values the field initializers already set.
        /// </summary>
        public HeadingColor()
        {
            m_BackGround = Color.Gray;
            m_ForeGround = Color.Black;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Attributes are taken before Skip advances the reader past the element. An absent
            // attribute is passed to ConvertRGBToColor as null.
            m_ForeGround = reader["ForeGround"].ConvertRGBToColor();
            m_BackGround = reader["BackGround"].ConvertRGBToColor();
            reader.Skip();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes just the two attributes; the serializer supplies the surrounding element.
            writer.WriteAttributeString("ForeGround", m_ForeGround.ConvertColorToRGB());
            writer.WriteAttributeString("BackGround", m_BackGround.ConvertColorToRGB());
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {

        }

        #endregion
    }
}
