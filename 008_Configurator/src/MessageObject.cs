using System;
using System.Globalization;
using System.Xml;

namespace Configurator
{
    /// <summary>
    /// One message of the message list: a fragment made by IWWPluginInterfaces.CreateMessage, read back.
    /// </summary>
    public class MessageObject
    {
        public DateTime Time;
        public string UserName;
        public string ProductName;
        public string FeatureName;
        public string Action;
        public string ShortMessage;
        public string LongMessage;
        public string MessageType;

        public MessageObject()
        {
        }

        public MessageObject(string xmlMessage)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlMessage);
            XmlElement m = doc.DocumentElement;
            MessageType = m.GetAttribute("Type");
            Time = DateTime.ParseExact(m["Time"].InnerText, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            UserName = m["User"].InnerText;
            ProductName = m["Product"].InnerText;
            FeatureName = m["Feature"].InnerText;
            Action = m["Action"].InnerText;
            ShortMessage = m["ShortMessage"].InnerText;
            LongMessage = m["LongMessage"].InnerText;
        }
    }
}
