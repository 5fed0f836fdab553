/*
 * Writes messages to a timestamped XML file under common application data, in
 * Galleto\SilentConfigurator, creating folders as needed. The constructor starts the document and
 * a Messages root element, WriteLog appends markup and flushes, and Dispose closes the root and
 * the document. WriteLog calls therefore belong between construction and Dispose.
 */
using System;
using System.IO;
using System.Xml;


namespace Configurator
{
    /// <summary>
    /// This class logs the messages into xml when the configurator is executed in the
    /// silent mode.
    /// </summary>
    public class SilentLogging : IDisposable
    {

        private XmlTextWriter SilentLog = null;
        private TextWriter tw = null;

        public SilentLogging()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Galleto");

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            string logfolder = Path.Combine(folder, "SilentConfigurator");
            if (!Directory.Exists(logfolder))
                Directory.CreateDirectory(logfolder);

            string filename = "Configurator" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".xml";
            string filepath = Path.Combine(logfolder, filename);
            tw = new StreamWriter(filepath);
            SilentLog = new XmlTextWriter(tw);
            SilentLog.WriteStartDocument();
            SilentLog.WriteStartElement("Messages");
        }

        public void WriteLog(string msg)
        {
            // WriteRaw inserts msg without escaping, so each msg must be well-formed XML for the
            // file to parse.
            SilentLog.WriteRaw(msg);
            tw.Flush();
        }

        public void Dispose()
        {
            // The file is a complete document only after this closes the root element.
            SilentLog.WriteEndElement();
            SilentLog.WriteEndDocument();
            tw.Flush();
        }
    }
}
