/*
 * Saves and restores the alarm grid control's settings in two forms: XML attributes and elements
 * for the database connection, the time range and a set of named properties, and length-prefixed
 * binary blobs for the column list and time range. On an XML load, SetPropertyValue(XmlNode, ...)
 * walks each child node, turns it into a value with a loader or XmlSerializer, and passes it to
 * the string-keyed overload that assigns the matching control property. While that walk runs,
 * isLoading stays true so the sort and column-position grid handlers return early. A binary load
 * reads an Int32 length and then that many bytes, and deserializes them through SavedTypesBinder.
 * The remaining handlers keep column widths, order and sort settings in step with the grid, lay
 * out the grid and status bar on resize, and enforce the row-selection mode.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Concurrent;

using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.Entity;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.HistClient.UI;
using ArchestrA.AlarmGrid.UI.Shared.Util;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

using SortOrder = ArchestrA.AlarmGrid.UI.Grid.Properties.SortOrder;
using SortColumn = ArchestrA.AlarmGrid.UI.Grid.Properties.SortColumn;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : System.Windows.Forms.UserControl, INotifyPropertyChanged, 
            IWellKnownClientControl, IRuntimeEvents, 
        IExpressionDataChangeCallback, IUndoRedo
    {
        #region "Internal Functions"

        /// <summary>
        /// Save AlarmDatabase properties to xml
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        private void SaveDataBaseXML(XmlDocument doc, XmlElement node)
        {
            //Create a new attribute
            XmlAttribute attr = doc.CreateAttribute(m_xmlAttr_AuthenticationType);
            // Authentication is always written, even when empty. ServerName is written only when
            // it is non-empty, so on load a missing attribute leaves ServerName as the new
            // Database object sets it.
            attr.Value = Database.Authentication;
            node.Attributes.SetNamedItem(attr);

            if (!String.IsNullOrEmpty(Database.ServerName))
            {
                attr = doc.CreateAttribute(m_xmlAtt_ServerName);
                attr.Value = Database.ServerName;
                node.Attributes.SetNamedItem(attr);
            }

            attr = doc.CreateAttribute(m_xmlAtt_DatabseName);
            attr.Value = Database.Name;
            node.Attributes.SetNamedItem(attr);

            // The REST flag is written only when it is true, as the text "True". LoadDataBaseXML
            // accepts any non-empty value as true, and a missing attribute leaves
            // RetrieveUsingREST unchanged rather than setting it to false.
            if (RetrieveUsingREST)
            {
                attr = doc.CreateAttribute(m_xmlAtt_usingREST);
                attr.Value = "True";
                node.Attributes.SetNamedItem(attr);
            }
        }
        
        /// <summary>
        /// Load AlarmDatabase properties from xml
        /// </summary>
        /// <param name="nodeIn"></param>
        /// <returns></returns>
        private void LoadDataBaseXML(XmlNode nodeIn)
        {
            // The loaded values go into a fresh Database object, which is assigned to the Database
            // property only at the end, so the control gets one complete replacement. A missing or
            // empty attribute keeps the constructor's value, except Name, which is copied even
            // when empty.
            Database dataBase = new Database(this);
            XmlNode node = nodeIn.Attributes.GetNamedItem(m_xmlAttr_AuthenticationType);
            if (node != null && !String.IsNullOrEmpty(node.Value))
            {
                dataBase.Authentication = node.Value;
            }

            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_DatabseName);
            if (node != null)
            {
                dataBase.Name = node.Value;
            }

            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_ServerName); 
            if (node != null && !String.IsNullOrEmpty(node.Value))
            {
                dataBase.ServerName = node.Value;
            }

            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_UserName);
            if (node != null && !String.IsNullOrEmpty(node.Value))
            {
                dataBase.UserID = node.Value;
            }

            // The password text is used as stored unless an Encrypted attribute is present and
            // parses as true. Boolean.Parse accepts only "True" or "False" in any letter case and
            // throws FormatException on any other text.
            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Password);
            if (node != null && !string.IsNullOrEmpty(node.Value))
            {
                // Only decript when encryption is saved to true.
                if (nodeIn.Attributes.GetNamedItem(m_xmlAtt_Encrypted) is XmlNode nodeEncrypted &&
                    Boolean.Parse(nodeEncrypted.Value))
                {
                    // The stored text is decrypted with DesCryptogram and its key, then converted
                    // from binary form to text before it is assigned.
                    dataBase.Password = DesCryptogram.FromBinaryToText(DesCryptogram.Decryption(
                                node.Value, DesCryptogram.DesKeyValue, true));
                }
                else
                {
                    dataBase.Password = node.Value;
                }

                // In both branches, '\0' characters are stripped from both ends of the password,
                // so "abc\0\0" becomes "abc".
                char[] MyChar = { '\0' };
                dataBase.Password = dataBase.Password.Trim(MyChar);
            }

            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Domain);
            if (node != null && !String.IsNullOrEmpty(node.Value))
            {
                // Domain is set on the control itself, not on the Database object being built.
                this.Domain = node.Value;
            }

            node = nodeIn.Attributes.GetNamedItem(m_xmlAtt_usingREST);
            if (node != null && !string.IsNullOrEmpty(node.Value))
            {
                RetrieveUsingREST = true;
            }

            this.Database = dataBase;
        }

        /// <summary>
        /// Save TimeRangePicker properties to xml
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        private void SaveTimeRangerPickerXML(XmlDocument doc, XmlElement node)
        {
            //The time duration is saved to xml is different from when a update is passed, consistency needs to be maintained
            XmlElement element = doc.CreateElement(m_xmlElm_Duration);
            // A TimeDuration of 0 marks a custom duration. It is written as an xs:duration string
            // under the custom-duration element, so 5400000 ms becomes "PT1H30M". Any other
            // TimeDuration is written by enum name under the duration element.
            TimeRangePicker timeSelector = TimeSelector;
            if (timeSelector.TimeDuration == 0)
            {
                // A custom time duration is set
                element = doc.CreateElement(m_xmlElm_CustomDuration);
                TimeSpan customDurationWithoutRound = TimeSpan.FromMilliseconds(timeSelector.DurationMS);

                element.InnerText = XmlConvert.ToString(customDurationWithoutRound);
            }
            else
            {
                // A nonzero value that is not a defined member of aaTimeRangeEnumeration prints as
                // its digits, and Enum.Parse on load accepts those digits too.
                aaTimeRangeEnumeration durationEnumValue = (aaTimeRangeEnumeration)timeSelector.TimeDuration;
                element.InnerText = durationEnumValue.ToString();
            }
            node.AppendChild(element);

            //EndTime needs to be saved if the control is not in live updating mode, otherwise the endtime is of no use
            if (!m_UpdateToCurrentTime)
            {
                // The end time is written only when the control is not following the current time.
                // On load, the presence of this element is what sets m_UpdateToCurrentTime back to
                // false.
                XmlElement element2 = doc.CreateElement(m_xmlElm_EndTime);
                // EndDate is parsed with the current culture and written in sortable form without
                // fractions of a second or a zone offset, so it reads back the same way under any
                // culture.
                DateTime endTime = DateTime.Parse(TimeSelector.EndDate);
                element2.InnerText = endTime.ToString("yyyy-MM-dd'T'HH:mm:ss");
                node.AppendChild(element2);
            }
        }
        
        /// <summary>
        /// Load TimeRangePicker properties from xml
        /// </summary>
        /// <param name="nodeIn"></param>
        /// <returns></returns>
        private void LoadTimeRangerPickerXML(XmlNode nodeIn)
        {
            // A new picker is filled from the node and assigned to TimeSelector only at the end of
            // the method, replacing the current one.
            TimeRangePicker timeSelector = new TimeRangePicker(this.GridManager, this);
            XmlNode node = nodeIn.SelectSingleNode(m_xmlElm_EndTime);

            if (node != null)
            {
                DateTime endTime = DateTime.Parse(node.InnerText);
                m_UpdateToCurrentTime = false;
                // The parsed time is converted back to text in the current culture's format before
                // SetEndTime receives it.
                timeSelector.SetEndTime(endTime.ToString());
            }
            else
            {
                m_UpdateToCurrentTime = true;
            }
            // The named duration wins. The custom duration is read only when no named-duration
            // element exists. If neither is present, the picker keeps its constructor defaults. An
            // unknown enum name makes Enum.Parse throw ArgumentException.
            node = nodeIn.SelectSingleNode(m_xmlElm_Duration);
            if (node != null)
            {
                timeSelector.TimeDuration = (int)Enum.Parse(typeof(aaTimeRangeEnumeration), node.InnerText);
            }
            else
            {
                node = nodeIn.SelectSingleNode(m_xmlElm_CustomDuration);
                if (node != null)
                {
                    TimeSpan duration = XmlConvert.ToTimeSpan(node.InnerText);
                    // TotalMilliseconds of the parsed span goes to DurationMS, which is the
                    // reverse of the TimeSpan.FromMilliseconds conversion used when saving.
                    timeSelector.DurationMS = duration.TotalMilliseconds;
                }
            }
            TimeSelector = timeSelector;
        }

        /// <summary>
        /// Save TimeRangePicker to xml
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        private void SaveTimeRangerPicker(XmlDocument doc, XmlElement node)
        {
            // This layout stores the picker's raw values in five child elements, which
            // LoadTimeRangerPicker reads back by name. DurationMS and TimeDuration use
            // current-culture number text, and the loader parses them the same way.
            XmlElement elm1 = doc.CreateElement("StartTime");
            elm1.InnerText = TimeSelector.StartDate;
            XmlElement elm2 = doc.CreateElement(m_xmlElm_EndTime);
            elm2.InnerText = TimeSelector.EndDate;
            XmlElement elm3 = doc.CreateElement("DurationMS");
            elm3.InnerText = TimeSelector.DurationMS.ToString();
            XmlElement elm4 = doc.CreateElement("Format");
            elm4.InnerText = TimeSelector.Format;
            XmlElement elm5 = doc.CreateElement("TimeDuration");
            elm5.InnerText = TimeSelector.TimeDuration.ToString();
            //append back to node
            node.AppendChild(elm1);
            node.AppendChild(elm2);
            node.AppendChild(elm3);
            node.AppendChild(elm4);
            node.AppendChild(elm5);
        }

        /// <summary>
        /// Load TimeRangePicker from xml
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private TimeRangePicker LoadTimeRangerPicker(XmlElement node)
        {
            // Children are matched by name and unknown names are skipped. Setters run in document
            // order, which SaveTimeRangerPicker writes as start, end, DurationMS, Format,
            // TimeDuration.
            TimeRangePicker timeSelector = new TimeRangePicker(this.GridManager, this);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "StartTime")
                {
                    timeSelector.SetStartTime(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == m_xmlElm_EndTime)
                {
                    timeSelector.SetEndTime(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == "DurationMS")
                {
                    // The value is written to the m_DurationMS field directly rather than through
                    // the DurationMS property.
                    timeSelector.m_DurationMS = double.Parse(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == "Format")
                {
                    timeSelector.Format = node.ChildNodes[i].InnerText;
                }
                else if (node.ChildNodes[i].Name == "TimeDuration")
                {
                    // int.Parse throws FormatException if the TimeDuration text is not an integer.
                    timeSelector.SetDuration(int.Parse(node.ChildNodes[i].InnerText));
                }
            }//for
            return timeSelector;
        }

        /// <summary>
        /// Save ColumnList to doc stream
        /// </summary>
        /// <param name="writer"></param>
        private void SaveColumnList(IBinaryWriter writer)
        {
            // The columns are copied into a SerializableList so the list itself can be
            // binary-serialized. The output is an Int32 byte count followed by the bytes, which is
            // the layout LoadColumnList(IBinaryReader) reads.
            List<Column> listColumns = m_ColumnsManager.GetColumnList();

            //make ColumnList serializable
            SerializableList<Column> slist = new SerializableList<Column>();
            foreach (Column col in listColumns)
            {
                slist.Add(col);
            }

            //serialize
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, slist);
            // The length prefix is the serialized size in bytes, not the number of columns.
            byte[] content = ms.ToArray();
            //write to doc
            writer.Write(content.Length);
            writer.Write(content);
        }

        /// <summary>
        /// Save TimeRangePicker to doc stream so that it 
        /// </summary>
        /// <param name="writer"></param>
        private void SaveTimeRangePicker(IBinaryWriter writer)
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();

            //We will serialize TimeRangePicker1 instead of TimeRangePicker
            //because TimeRangePicker is a subclass of Infra Control(not serializable)
            TimeRangePicker1 tr = new TimeRangePicker1();
            // The live picker's values are copied into a TimeRangePicker1, and that copy is what
            // gets serialized. CreateTimeRangePicker turns the copy back into a control on load.
            tr.CloneFromTimeRangePicker(this.TimeSelector);
            bf.Serialize(ms, tr);

            //write to doc stream
            byte[] content = ms.ToArray();
            // This uses the same length-then-bytes layout as SaveColumnList, so the two blobs must
            // be read back in the order they were written.
            writer.Write(content.Length);
            writer.Write(content);
        }

        /// <summary>
        /// Load TimeRangePicker from doc stream
        /// </summary>
        /// <param name="reader"></param>
        private void LoadTimeRangePicker(IBinaryReader reader)
        {
            // The Int32 length is consumed first. If the byte read returns null, a trace message
            // is logged and TimeSelector keeps its current value.
            int size = reader.ReadInt32();
            byte[] content = reader.ReadBytes(size);
            if (content == null)
            {
                MessageUtil.LogTraceMessage("Get TimeRangePicker String, return null");
                return;
            }
            else
            {
                MemoryStream ms = new MemoryStream(content);
                BinaryFormatter bf = new BinaryFormatter();
                // The binder limits which types the formatter may create to those the save methods
                // write. Any other type in the stream makes Deserialize throw.
                bf.Binder = new SavedTypesBinder();
                object obj = bf.Deserialize(ms);

                if (obj != null)
                {
                    TimeRangePicker1 timeRangePicker1 = new TimeRangePicker1();
                    // The result of the cast replaces the instance created on the line before.
                    timeRangePicker1 = obj as TimeRangePicker1;
                    TimeSelector = CreateTimeRangePicker(timeRangePicker1);
                }
            }
        }

        /// <summary>
        /// create TimeRangePicker instance
        /// </summary>
        /// <param name="timeRangePicker1"></param>
        /// <returns></returns>
        private TimeRangePicker CreateTimeRangePicker(TimeRangePicker1 timeRangePicker1)
        {
            
            // A control instance is rebuilt from the serializable copy. It uses the same setter
            // order as LoadTimeRangerPicker and also writes m_DurationMS directly.
            TimeRangePicker timeSelector = new TimeRangePicker(gridMgr, this);
            timeSelector.SetStartTime(timeRangePicker1.StartDate);
            timeSelector.SetEndTime(timeRangePicker1.EndDate);
            timeSelector.Format = timeRangePicker1.Format;
            timeSelector.m_DurationMS = timeRangePicker1.DurationMS;
            timeSelector.SetDuration(timeRangePicker1.TimeDuration);
            return timeSelector;
        }

        /// <summary>
        /// Load Column doc to Column List
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private object LoadColumnList(XmlElement node)
        {
            // The ColumnNum attribute gives the number of child slots to examine, and child i is
            // used only when it is named ColumnNode_i. For example, with ColumnNum 2 and children
            // ColumnNode_0 then ColumnNode_5, only the first child becomes a column. Children past
            // ColumnNum are ignored.
            List<Column> listColumns = new List<Column>();

            int num = int.Parse(node.GetAttribute("ColumnNum"));
            for (int i = 0; i < num; i++)
            {
                if (node.ChildNodes[i].Name == "ColumnNode_" + i.ToString())
                {
                    Column column = new Column();
                    // The flag makes sure a column node adds a column only when it contains at
                    // least one recognized element.
                    bool flag = false;
                    //get values in Column node
                    for (int k = 0; k < node.ChildNodes[i].ChildNodes.Count; k++)
                    {
                        if (node.ChildNodes[i].ChildNodes[k].Name == "ColumnName")
                        {
                            column.ColumnName = node.ChildNodes[i].ChildNodes[k].InnerText;
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == XMLElementDisplayName)
                        {
                            column.DisplayName = node.ChildNodes[i].ChildNodes[k].InnerText;
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == XMLElementIsVisible)
                        {
                            column.IsVisible = Boolean.Parse(node.ChildNodes[i].ChildNodes[k].InnerText);
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == "Order")
                        {
                            column.Order = int.Parse(node.ChildNodes[i].ChildNodes[k].InnerText);
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == XMLElementWidth)
                        {
                            column.Width = int.Parse(node.ChildNodes[i].ChildNodes[k].InnerText);
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == "OriginalDisplayName")
                        {
                            column.OriginalDisplayName = node.ChildNodes[i].ChildNodes[k].InnerText;
                            flag = true;
                        }

                        if (node.ChildNodes[i].ChildNodes[k].Name == "Type")
                        {
                            // Type text that matches none of the listed names leaves Column.Type
                            // at its default. Duration is matched against the m_xmlElm_Duration
                            // constant rather than a literal.
                            string typeIn = node.ChildNodes[i].ChildNodes[k].InnerText;
                            if (typeIn == "String") column.Type = ColumnType.String;
                            if (typeIn == "Time") column.Type = ColumnType.Time;
                            if (typeIn == "Range") column.Type = ColumnType.Range;
                            if (typeIn == "Numeric") column.Type = ColumnType.Numeric;
                            if (typeIn == m_xmlElm_Duration) column.Type = ColumnType.Duration;
                            if (typeIn == "AlarmState") column.Type = ColumnType.AlarmState;
                            flag = true;
                        }
                    }
                    if (flag == true) listColumns.Add(column);
                }
            }
            return listColumns;
        }

        /// <summary>
        /// Load ColumnList from doc stream
        /// </summary>
        /// <param name="reader"></param>
        private void LoadColumnList(IBinaryReader reader)
        {
            // The count and bytes are read, then deserialized through SavedTypesBinder. The
            // columns reach AddColumnListToContext only when the object is a
            // SerializableList<Column>; any other non-null result leaves the current columns as
            // they were.
            int size = reader.ReadInt32();
            byte[] content = reader.ReadBytes(size);
            MemoryStream ms = new MemoryStream(content);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SavedTypesBinder();
            object obj = bf.Deserialize(ms);
            
            List<Column> listColumns = new List<Column>();
            SerializableList<Column> slist = new SerializableList<Column>();
            if (obj != null)
            {
                slist = obj as SerializableList<Column>;
                if (slist != null)
                {
                    foreach (Column col in slist)
                        listColumns.Add(col);
                    m_ColumnsManager.AddColumnListToContext(listColumns);
                }
            }
        }

        /// <summary>
        /// Load property from xml
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        private void SetPropertyValue(XmlNode node, AlarmClient control)
        {
            // isLoading stays true for the whole walk, so the sort-change and column-position
            // handlers return without acting while properties are applied.
            isLoading = true;
            foreach (XmlNode node1 in node.ChildNodes)
            {
                object obj = null;
                if (node1.Name == "AlarmControlGrid.ColumnList")
                {
                    // The XML column list comes back as a List<Column>, which the setter overload
                    // passes to AddColumnListToContext.
                    obj = LoadColumnList((XmlElement)node1);
                }
                else if (node1.Name == "AlarmControlGrid.QueryFilters")
                {
                    // Only the first child of the query-filter node is read, and Read() places the
                    // reader on it. SetColumns runs before ReadXml with the columns as they stand
                    // at this point in the walk, so a column-list node handled earlier has already
                    // been applied.
                    if(node1.ChildNodes.Count > 0)
                    {
                        XmlNode queryFiltersTable = node1.ChildNodes[0];

                        XmlReader xr = new XmlNodeReader(queryFiltersTable);
                        xr.Read();

                        control.QueryFilters.SetColumns(control.ColumnsManager.GetColumnList());
                        control.QueryFilters.ReadXml(xr);
                    }
                    // The null value reaches the setter overload, which has no branch for this
                    // name, so nothing more is done.
                    obj = null; // No extra processing is needed.
                }
                else if (node1.Name == "AlarmControlGrid.AlarmQuery")
                {
                    //AlarmMode is an empty class
                    //we only can get the Mode string from here
                    //then, new an object maneully                
                    XmlNode node3 = node1.ChildNodes[0];
                    // Only the inner text of the first child is taken, and the setter passes this
                    // mode string to AlarmQuery_Internal.
                    obj = node3.InnerText;
                }
                else if (node1.Name == "AlarmControlGrid.Database")
                {
                    obj = LoadDataBase((XmlElement)node1);
                }
                else if (node1.Name == "AlarmControlGrid.TimeRangePicker")
                {
                    obj = LoadTimeRangerPicker((XmlElement)node1);
                }
                else if (node1.Name == "AlarmControlGrid.TimeFormat")
                {
                    // The time format and time zone are applied directly here. obj stays null and
                    // the setter has no branch for either name.
                    control.Time.Format = node1.InnerText;
                }
                else if (node1.Name == "AlarmControlGrid.TimeZone")
                {
                    control.SetTimeZone(node1.InnerText);
                }
                else
                {
                    // Any other node names its type in a Type attribute. If Type.GetType cannot
                    // resolve it, it returns null and the XmlSerializer constructor throws. An
                    // XMLHeader attribute on the parent node is hex-decoded and put in front of
                    // the node's inner XML so the needed namespace declarations are present.
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new
                        System.Xml.Serialization.XmlSerializer(Type.GetType(node1.Attributes["Type"].Value));
                    //XmlHeader is used to get the xmlns that is required for processing the nodes correctly.
                    string xmlHeader = "";
                    if (node.Attributes["XMLHeader"] != null)
                        xmlHeader = DesCryptogram.FromHexToText(node.Attributes["XMLHeader"].Value);
                    StringReader sr = new StringReader(xmlHeader + node1.InnerXml);
                    obj = xmlSerializer.Deserialize(sr);
                    sr.Close();
                }
                //Set value
                SetPropertyValue(node1.Name, obj, control);
            }//foreach
            // Columns are rebound, the status bar refreshed and the context menu reset only after
            // every node has been applied. isLoading is cleared last, so handlers triggered by the
            // rebinding still return early.
            m_ColumnsManager.BindColumns();
            m_AlarmStatusManager.SetStatusBarData();
            contextMenu.ResetItems();
            isLoading = false;
        }

        /// <summary>
        /// Load property from xml with propertyname and property,
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="obj"></param>
        /// <param name="control"></param>
        private void SetPropertyValue(string propertyName, object obj, AlarmClient control)
        {
            // Each name is tested on its own, and names with no branch are ignored. A cast throws
            // InvalidCastException when the deserialized value has another type; ClientMode, for
            // example, must arrive as a boxed int.
            if (propertyName == "AlarmControlGrid.AlarmQuery") control.AlarmQuery_Internal = (string)obj;
            if (propertyName == "AlarmControlGrid.ClientMode") control.ClientMode = (int)obj;
            if (propertyName == "AlarmControlGrid.AllowColumnResize") control.AllowColumnResize = (bool)obj;
            if (propertyName == "AlarmControlGrid.AutoResumeDuration") control.AutoResumeDuration = (int)obj;
            if (propertyName == "AlarmControlGrid.AutoScroll") control.AutoScroll = (bool)obj;
            if (propertyName == "AlarmControlGrid.FlashUnAckAlarms") control.FlashUnAckAlarms = (bool)obj;
            if (propertyName == "AlarmControlGrid.Font") control.Font = (string)obj;
            // Colors are stored as RGB text and converted with StringUtil. WindowColor below is
            // handled the same way.
            if (propertyName == "AlarmControlGrid.GridColor")
                control.GridColor = StringUtil.ConvertRGBToColor((string)obj);
            if (propertyName == "AlarmControlGrid.HideErrors") control.HideErrors = (bool)obj;
            if (propertyName == "AlarmControlGrid.MaxDatabaseRecords") control.MaxDatabaseRecords = (int)obj;
            if (propertyName == "AlarmControlGrid.NewAlarmEventMode") control.NewAlarmEventMode = (int)obj;
            if (propertyName == "AlarmControlGrid.QueryStartup") control.QueryStartup = (bool)obj;
            if (propertyName == "AlarmControlGrid.RetainHidden") control.RetainHidden = (bool)obj;
            if (propertyName == "AlarmControlGrid.RowSelection") control.RowSelection = (string)obj;
            if (propertyName == "AlarmControlGrid.ShowContextMenu") control.ShowContextMenu = (bool)obj;
            if (propertyName == "AlarmControlGrid.ShowGrid") control.ShowGrid = (bool)obj;
            if (propertyName == "AlarmControlGrid.ShowHeading") control.ShowHeading = (bool)obj;
            if (propertyName == "AlarmControlGrid.ShowGroupByHeader") control.ShowGroupByHeader = (bool)obj;
            if (propertyName == "AlarmControlGrid.NoRecordsMessage")control.NoRecordsMessage = (NoRecordsMessage)obj;
                
            if (propertyName == "AlarmControlGrid.ShowStatusBar") control.ShowStatusBar = (bool)obj;
            if (propertyName == "AlarmControlGrid.UpdateToCurrentTime") control.UpdateToCurrentTime = (bool)obj;
            if (propertyName == "AlarmControlGrid.WindowColor")
                control.WindowColor = StringUtil.ConvertRGBToColor((string)obj);

            if (propertyName == "AlarmControlGrid.AckComment") control.AckComment = (AckComment)obj;
            if (propertyName == "AlarmControlGrid.Database") control.Database = (Database)obj;
            if (propertyName == "AlarmControlGrid.EventColor") control.EventColor = (EventColor)obj;
            if (propertyName == "AlarmControlGrid.HeadingColor") control.HeadingColor = (HeadingColor)obj;
            if (propertyName == "AlarmControlGrid.SortColumn") control.SortColumn_Internal = (SortColumn)obj;
            if (propertyName == "AlarmControlGrid.SortOrder") control.SortOrder = (SortOrder)obj;
            if (propertyName == "AlarmControlGrid.TimeRangePicker") control.TimeSelector = (TimeRangePicker)obj;
            if (propertyName == "AlarmControlGrid.AlarmColor") control.AlarmColor = (AlarmColor)obj;
            if (propertyName == "AlarmControlGrid.ContextMenu") control.ContextMenu = (ArchestrA.AlarmGrid.UI.Grid.Properties.ContextMenu)obj;
            // The column list is not assigned as a property; it is pushed into the columns
            // manager's context.
            if (propertyName == "AlarmControlGrid.ColumnList")
                control.m_ColumnsManager.AddColumnListToContext((List<Column>)obj);
        }

        /// <summary>
        /// The grid keeps equal side margins, so a Width of 500 with grid Left 4 gives a grid width
        /// of 492.
        /// </summary>
        private void AlarmControlGrid_Resize(object sender, System.EventArgs e)
        {
            // Resize the grid for parent resizing.
            this.grdFENTEVEX.Width = this.Width - this.grdFENTEVEX.Left * 2;

            // Resize the status bar height based on the grid font.
            if(base.Font.Height > 22)
                staAlarmStatusBar.Height = base.Font.Height + 4;
            else
                staAlarmStatusBar.Height = 26;

            // A font taller than 22 pixels sets the status bar to its height plus 4, so 25 gives
            // 29; otherwise the bar is 26 pixels. The grid then takes the remaining height,
            // leaving the bar's height and 2 pixels when the bar is shown.
            if (ShowStatusBar)
            {
                this.grdFENTEVEX.Height = this.Height - this.grdFENTEVEX.Top - staAlarmStatusBar.Height - 2;
            }
            else
            {
                this.grdFENTEVEX.Height = this.Height - this.grdFENTEVEX.Top - 2;
            }

            // Move the grid messages.

            if (lblNoRecordMessage.Width + 30 > this.Width)
            {
                // The no-records label is kept at least 15 pixels from each edge and centred. With
                // Width 300 and a label width of 290, it shrinks to 270 with Left 15.
                lblNoRecordMessage.Width =  this.Width - 30;
            }
            lblNoRecordMessage.Left = (this.Width - lblNoRecordMessage.Width)/2;
            
            if (ShowHeading)
            { 
                // With headings shown, the label sits 3 pixels below the first band's header
                // height, measured from this.Top.
                lblNoRecordMessage.Top = this.Top + this.GetGridFENTEVEX().DisplayLayout.Bands[0].Header.Height + 3;
            }
            else
            {
                lblNoRecordMessage.Top = this.Top+3;
            }

            // The status bar is resized after the grid so it works with the new height.
            staAlarmStatusBar.OnResize(sender, e);
        }

        /// <summary>
        /// If mode is none, no row could be selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdFENTEVEX_AfterRowActivate(object sender, System.EventArgs e)
        {
            // With selection mode "No", any row that becomes active is deactivated right away.
            if (RowSelection == "No")
            {
                this.grdFENTEVEX.ActiveRow = null;
            }
        }

        /// <summary>
        /// Save the sorted columns and their order after the grid's sort changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdFENTEVEX_AfterSortChange(object sender, BandEventArgs e)
        {
            //No disturbance when binding data
            if (isBinding || isLoading)
            {
                // Sorts applied by binding or by loading are not recorded back into the sort
                // properties.
                return;
            }

            // Get each sorted column and save to SortColumn
            int nColSortedNum = e.Band.SortedColumns.Count;
            // Only the first three sorted columns are recorded, and a descending indicator maps to
            // true. Sorting by A ascending then B descending gives First=A/false and
            // Second=B/true, and leaves Third unset.
            SortColumn tempSortColumn = new SortColumn(null);
            SortOrder tempSortOrder = new SortOrder();

            for (int i = 0; i < nColSortedNum; ++i)
            {
                if (3 <= i)
                {
                    break;
                }

                UltraGridColumn column = e.Band.SortedColumns[i];
                if (null != column)
                {
                    switch (i)
                    {
                        case 0:
                            tempSortColumn.First = column.Key;
                            tempSortOrder.First = (
                                SortIndicator.Descending == column.SortIndicator);
                            break;
                        case 1:
                            tempSortColumn.Second = column.Key;
                            tempSortOrder.Second = (
                                SortIndicator.Descending == column.SortIndicator);
                            break;
                        case 2:
                            tempSortColumn.Third = column.Key;
                            tempSortOrder.Third = (
                                SortIndicator.Descending == column.SortIndicator);
                            break;
                    }
                }
            }

            // Both objects get ControlGrid set when it is null, so they can be saved later even if
            // properties were never loaded.
            SortColumn_Internal = tempSortColumn;
            // If user didn't call LoadProperty to load properties or during time of 
            // loading, we need this property to save as well.
            if (SortColumn_Internal.ControlGrid == null)
            {
                SortColumn_Internal.ControlGrid = this;
            }
            
            SortOrder = tempSortOrder;
            // If user didn't call LoadProperty to load properties or during time of 
            // loading, we need this property to save as well.
            if (SortOrder.ControlGrid == null)
            {
                SortOrder.ControlGrid = this;
            }

            // If the distribution alarm, don't need to sort client
            if (!IsDistributeAlarm() && !DesignMode)
            {
                // The grid rebinds on the client only outside design mode, only for
                // non-distributed alarms, and only when StartDataBind returns true.
                if(ColumnsManager.StartDataBind()) ReBindData();
            }
            
            // This condition uses OR, so AfterDataBind and the status-bar refresh are skipped only
            // when the alarms are distributed and the control is also in design mode.
            if (!IsDistributeAlarm() || !DesignMode)
            {
                ColumnsManager.AfterDataBind();
                m_AlarmStatusManager.SetStatusBarData();            
            }
        }

        /// <summary>
        /// Set property after AfterColPosChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdFENTEVEX_AfterColPosChanged(object sender, Infragistics.Win.UltraWinGrid.AfterColPosChangedEventArgs e)
        {
            //No disturbance when loading or binding data
            if (isLoading || isBinding)
            {
                // Column moves made by loading or binding are not written back to the columns
                // manager.
                return;
            }
            //Update columnsmanager's widths and order
            List<Column> colList = ColumnsManager.GetColumnList();
            string name;
            // Columns are matched to grid columns by case-insensitive key. Order is copied from
            // the header's visible position. Width is copied only for visible columns, so a hidden
            // column keeps a usable width for when it is shown again.
            foreach (Column col in colList)
            {
                name = col.ColumnName.ToLower();
                foreach (UltraGridColumn ultraCol in grdFENTEVEX.DisplayLayout.Bands[0].Columns)
                {
                    if (ultraCol.Key.ToLower().Equals(name))
                    {
                        // We only want to save the width of the visible columns, otherwise
                        // when we show the hidden column it will have width = 0
                        if (col.IsVisible)
                        {
                            col.Width = ultraCol.Width;
                        }

                        col.Order = ultraCol.Header.VisiblePosition;
                        break;
                    }
                }
            }
            //Every time the indexes are sorted, the items may loose order so we need to 
            //sort it again
            colList.Sort();
            // The list is sorted with Column's own default comparison before it goes back into the
            // context.
            ColumnsManager.AddColumnListToContext(colList);
        }

        /// <summary>
        /// Right button click to appear ContextMenu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdFENTEVEX_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The context menu opens only at run time, on a right click, with ShowContextMenu on.
            // OnMouseClick is raised for every click regardless.
            if (!this.DesignTimeMode)
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (ShowContextMenu)
                    {
                        contextMenu.Show(this.grdFENTEVEX, e.X, e.Y);
                    }
                }
            }
            this.OnMouseClick(e);
        }

        private void grdFENTEVEX_AfterRowRegionScroll(object sender, Infragistics.Win.UltraWinGrid.RowScrollRegionEventArgs e)
        {
            // Only the first time and the last time were this number is 0 will reset the status bar.
            if (m_AlarmStatusManager.GetIndexOfLastVisibleRow() > 0)
            {
                // The status bar is refreshed only when the last visible row index is above 0.
                m_AlarmStatusManager.SetStatusBarData();
            }
        }

        private void StatusBar_Requary(object sender, EventArgs e)
        {
            // The status bar's requery event reconnects through the grid manager.
            gridMgr.Connect();
        }

        private void grdFENTEVEX_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // With selection mode "No", every selection is cleared. Otherwise the active row is
            // cleared when it is not among the selected rows.
            if (m_RowSelection == "No")
            {
                UnSelectAll();
            }
            else if (!grdFENTEVEX.Selected.Rows.Contains(grdFENTEVEX.ActiveRow))
            {
                grdFENTEVEX.ActiveRow = null;
            }
        }

        #endregion

        /// <summary>
        /// Lets the document streams create only the types that SaveColumnList and
        /// SaveTimeRangePicker write; any other type in the stream stops the load.
        /// </summary>
        private sealed class SavedTypesBinder : SerializationBinder
        {
            /// <summary>
            /// These are the only types the binder returns: the list, its element and array types,
            /// the column type enum, and the serializable picker copy.
            /// </summary>
            private static readonly Type[] savedTypes = { typeof(SerializableList<Column>), typeof(Column), typeof(Column[]), typeof(ColumnType), typeof(TimeRangePicker1) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Documents saved by another version of this assembly name it in generic arguments.
                foreach (Type type in savedTypes)
                {
                    // The assembly name argument is not checked. Only type names are compared,
                    // with the Version, Culture and PublicKeyToken parts removed, because generic
                    // FullName strings carry those parts for their type arguments.
                    if (WithoutVersion(type.FullName) == WithoutVersion(typeName))
                        return type;
                }
                // Any type not in the list throws SerializationException, which stops Deserialize
                // and the load that called it.
                throw new SerializationException("Type " + typeName + " is not part of a saved grid document.");
            }

            private static string WithoutVersion(string typeName)
            {
                // For example, "Column, Asm, Version=x, Culture=neutral" becomes "Column, Asm".
                // The pattern stops at a comma or closing bracket, so generic argument brackets
                // stay intact.
                return System.Text.RegularExpressions.Regex.Replace(typeName, @", (Version|Culture|PublicKeyToken)=[^,\]]*", "");
            }
        }
    }
}
