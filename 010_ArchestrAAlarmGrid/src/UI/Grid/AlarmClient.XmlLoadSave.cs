/*
 * Reads and writes the alarm grid control's configuration as XML, and responds to the host's
 * runtime and undo/redo callbacks. IWellKnownClientControl.Load finds the control's own element
 * and hands each section to a loader: alarm mode, colors, columns, query filter, time settings and
 * runtime behavior. Each loader skips absent elements, so settings not in the XML keep their
 * current values. Save builds the same sections under a new element and attaches it to the
 * caller's node only at the end. The show, hide, startup and shutdown handlers share
 * m_ExpressionDataList and the timers. Undo/redo sends a stored snapshot back into the property
 * named by a string key.
 */
namespace ArchestrA.AlarmGrid.UI.Grid
{
    using ArchestrA;
    using ArchestrA.AlarmGrid.Common.Constants;
    using ArchestrA.AlarmGrid.Common.Log;
    using ArchestrA.AlarmGrid.Common.Util;
    using ArchestrA.AlarmGrid.Entity;
    using ArchestrA.AlarmGrid.Entity.Configuration;
    using ArchestrA.AlarmGrid.UI.PropertyControl;
    using ArchestrA.AlarmGrid.UI.Shared.Util;
    using ArchestrA.AlarmGrid.UI.UnredoEntity;
    using ArchestrA.Visualization.GraphicLibraryPublic;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Function to Load Runtime Behavior
        /// </summary>
        /// <param name="nodeIn">XmlNode</param>
        private void LoadRuntimeBehavior(XmlNode nodeIn)
        {
            // With no node the method returns and every runtime setting keeps its current value.
            if (nodeIn == null)
            {
                return;
            }

            // Each setting below is looked up by child element name, so the order of the elements
            // in the XML does not matter. A missing element leaves that property unchanged.
            XmlNode node = null;
            node = nodeIn.SelectSingleNode(XMLShowHeading);
            if (node != null)
            {
                // Boolean.Parse accepts "True"/"False" in any case, which matches what
                // bool.ToString writes in SaveRuntimeBehavior. Any other text throws
                // FormatException and stops the rest of the load.
                ShowHeading = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLShowGrid);
            if (node != null)
            {
                ShowGrid = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLShowStatusBar);
            if (node != null)
            {
                ShowStatusBar = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLQueryOnStartup);
            if (node != null)
            {
                QueryStartup = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLAutoscrollToNewAlarms);
            if (node != null)
            {
                AutoScroll = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLHideErrorsWarnings);
            if (node != null)
            {
                HideErrors = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLAllowColumnResizing);
            if (node != null)
            {
                AllowColumnResize = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLRetainHidden);
            if (node != null)
            {
                RetainHidden = Boolean.Parse(node.InnerText);
            }

            node = nodeIn.SelectSingleNode(XMLAutoResume);
            if (node != null)
            {
                // Parsed with the current culture, as SaveRuntimeBehavior writes it, so a value
                // round-trips when saved and loaded under the same culture.
                AutoResumeDuration = int.Parse(node.InnerText, CultureInfo.CurrentCulture);
            }

            // Custom message when no records are available
            node = nodeIn.SelectSingleNode(XMLCustomNoRecordsMsg);
            if (node != null)
            {
                // The element text holds the enabled flag and a separate attribute holds the
                // message. If the attribute is missing, only the flag changes and the current
                // message is kept.
                this.NoRecordsMessage.Enabled = Boolean.Parse(node.InnerText);
                XmlNode attribute = node.Attributes.GetNamedItem(XMLMessage);
                if (attribute != null)
                {
                    NoRecordsMessage.Message = attribute.Value;
                }
            }

            //Row Selection
            node = nodeIn.SelectSingleNode(XMLRowSelection);
            if (node != null)
            {
                // Taken as raw text with no validation here; the RowSelection setter receives
                // whatever string was saved.
                this.RowSelection = node.InnerText;
            }

            //Ack signature
            node = nodeIn.SelectSingleNode(XMLRequiresAckSignature);
            if (node != null)
            {
                // The priority range attributes are only read when the signature is required,
                // although SaveRuntimeBehavior always writes them.
                this.AckSignature.Required = Boolean.Parse(node.InnerText);
                if (this.AckSignature.Required)
                {
                    // Both bounds default to 0, so a missing attribute usually makes the range
                    // fail the min < max check below.
                    int min = 0;
                    int max = 0;
                    XmlNode attribute = node.Attributes.GetNamedItem(XMLMinPriority);
                    if (attribute != null)
                    {
                        min = int.Parse(attribute.Value, CultureInfo.CurrentCulture);
                    }

                    attribute = node.Attributes.GetNamedItem(XMLMaxPriority);
                    if (attribute != null)
                    {
                        max = int.Parse(attribute.Value, CultureInfo.CurrentCulture);
                    }

                    // The range is applied only as a pair and only when strictly increasing. For
                    // example, min 1 and max 999 are accepted. Min 500 and max 500, or a missing
                    // max (0), log a warning and leave both current priorities untouched.
                    if (min < max)
                    {
                        this.AckSignature.MinPriority = min;
                        this.AckSignature.MaxPriority = max;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage("AlarmClient: Invalid ACK Signature Priorities.  Max priority should be greater than Min Priority");
                    }
                }
            }

            //Shelve signature
            node = nodeIn.SelectSingleNode(XMLRequiresShelveSignature);
            if (node != null)
            {
                // Shelve signature has only the flag, with no priority range.
                this.RequiresShelveSignature = Boolean.Parse(node.InnerText);
            }

            //Context Menu
            node = nodeIn.SelectSingleNode(XMLContextMenu);
            if (node != null)
            {
                // ShowMenu is an attribute on the context menu element. The element itself is
                // still passed to ContextMenu.Load whether or not the attribute is present.
                XmlNode attribute = node.Attributes.GetNamedItem(XMLShowMenu);
                if (attribute != null)
                {
                    ShowContextMenu = Boolean.Parse(attribute.Value);
                }

                this.ContextMenu.Load(node);
            }
        }

        /// <summary>
        ///  Function to save runtime behavior
        /// </summary>
        /// <param name="doc">parent document</param>
        /// <param name="nodeIn">node for runtime behavior</param>
        private void SaveRuntimeBehavior(XmlDocument doc, XmlNode nodeIn)
        {
            // Without a document or target node nothing is written and no error is raised.
            if (doc == null || nodeIn == null)
            {
                return;
            }

            // The two locals are reused for every element and attribute below. Each AppendChild
            // returns the new element so its text can be set right after.
            XmlAttribute attribute = null;
            XmlNode node = null;

            //  Show Heading
            node = nodeIn.AppendChild(doc.CreateElement(XMLShowHeading));
            // bool.ToString writes "True"/"False", the form Boolean.Parse reads back in
            // LoadRuntimeBehavior.
            node.InnerText = ShowHeading.ToString();

            //  Show Grid
            node = nodeIn.AppendChild(doc.CreateElement(XMLShowGrid));
            node.InnerText = ShowGrid.ToString();

            //  Show Status Bar
            node = nodeIn.AppendChild(doc.CreateElement(XMLShowStatusBar));
            node.InnerText = ShowStatusBar.ToString();

            //  Query on Startup
            node = nodeIn.AppendChild(doc.CreateElement(XMLQueryOnStartup));
            node.InnerText = QueryStartup.ToString();

            //  Autoscroll
            node = nodeIn.AppendChild(doc.CreateElement(XMLAutoscrollToNewAlarms));
            node.InnerText = AutoScroll.ToString();

            //  Hide Errors
            node = nodeIn.AppendChild(doc.CreateElement(XMLHideErrorsWarnings));
            node.InnerText = HideErrors.ToString();

            //Allow column resizing
            node = nodeIn.AppendChild(doc.CreateElement(XMLAllowColumnResizing));
            node.InnerText = AllowColumnResize.ToString();

            //Retain hidden
            node = nodeIn.AppendChild(doc.CreateElement(XMLRetainHidden));
            node.InnerText = RetainHidden.ToString();

            //Auto Resume Timeout
            node = nodeIn.AppendChild(doc.CreateElement(XMLAutoResume));
            // Current culture is used here and again by int.Parse on load.
            node.InnerText = AutoResumeDuration.ToString(CultureInfo.CurrentCulture);

            //  Custom Message
            node = nodeIn.AppendChild(doc.CreateElement(XMLCustomNoRecordsMsg));
            // Mirrors the load layout: the enabled flag goes in the element text and the message
            // in an attribute on the same element.
            node.InnerText = this.NoRecordsMessage.Enabled.ToString();
            attribute = doc.CreateAttribute(XMLMessage);
            attribute.Value = NoRecordsMessage.Message;
            // SetNamedItem replaces any attribute of the same name, so each element carries at
            // most one of each.
            node.Attributes.SetNamedItem(attribute);

            //  Row Selection
            node = nodeIn.AppendChild(doc.CreateElement(XMLRowSelection));
            // ToString here and raw InnerText on load keep the value as the same string.
            node.InnerText = this.RowSelection.ToString();

            //Acknowledgement Signature
            node = nodeIn.AppendChild(doc.CreateElement(XMLRequiresAckSignature));
            // The required flag goes in the element text. The min and max priorities are written
            // as attributes even when the flag is false, so a later load keeps the saved range
            // available once the flag is turned on.
            node.InnerText = AckSignature.Required.ToString();

            attribute = doc.CreateAttribute(XMLMinPriority);
            attribute.Value = AckSignature.MinPriority.ToString(CultureInfo.CurrentCulture);
            node.Attributes.SetNamedItem(attribute);
            attribute = doc.CreateAttribute(XMLMaxPriority);
            attribute.Value = AckSignature.MaxPriority.ToString(CultureInfo.CurrentCulture);
            node.Attributes.SetNamedItem(attribute);

            //Shelve Signature
            node = nodeIn.AppendChild(doc.CreateElement(XMLRequiresShelveSignature));
            node.InnerText = RequiresShelveSignature.ToString();

            //Context Menu
            node = nodeIn.AppendChild(doc.CreateElement(XMLContextMenu));
            // The ShowMenu attribute is set before ContextMenu.Save fills the same element,
            // matching how LoadRuntimeBehavior reads the attribute and then passes the element on.
            attribute = doc.CreateAttribute(XMLShowMenu);
            attribute.Value = ShowContextMenu.ToString();
            node.Attributes.SetNamedItem(attribute);

            ContextMenu.Save(doc, node);
        }

        #region Implement IWellKnownClientControl

        /// <summary>
        /// Load control configuration settings from Xml
        /// </summary>
        /// <param name="nodeIn">XmlNode</param>
        void IWellKnownClientControl.Load(XmlNode nodeIn)
        {
            // A null node is ignored. If the control's own child element is absent, nothing at all
            // is loaded.
            if (nodeIn == null)
            {
                return;
            }

            XmlNode node = nodeIn.SelectSingleNode(XMLNodeName);
            if (node != null)
            {
                // Alarm mode is loaded before colors on purpose. LoadColors checks m_ClientMode to
                // decide whether to read the flash setting, so the mode must already come from
                // this same XML.
                XmlNode alarmModeNode = node.SelectSingleNode(XMLAlarmMode);
                if (alarmModeNode != null)
                {
                    LoadAlarmMode(alarmModeNode);
                }

                XmlNode colorNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_Colors);
                if (colorNode != null)
                {
                    LoadColors(colorNode);
                }

                XmlNode columnNode = node.SelectSingleNode(XMLColumnDetails);
                if (columnNode != null)
                {
                    // The column list and the sort columns are read from the same element. The
                    // list is added to the column manager's context before the sort settings are
                    // read.
                    List<Column> colList = (List<Column>)LoadXMLColumnList(columnNode);
                    this.m_ColumnsManager.AddColumnListToContext(colList);
                    this.LoadXMLSortColumns(columnNode);
                }

                XmlNode queryFilterNode = node.SelectSingleNode(XMLQueryFilter);
                if (queryFilterNode != null)
                {
                    // The query filter object reads its own element, so its format is defined by
                    // that object rather than here.
                    this.QueryFilters.Load(queryFilterNode);
                }

                XmlNode timeSettingsNode = node.SelectSingleNode(XMLTimeSettings);
                if (timeSettingsNode != null)
                {
                    this.LoadTimeSettings(timeSettingsNode);
                }

                XmlNode runtimeBehaviorNode = node.SelectSingleNode(XMLRuntimeBehavior);
                if (runtimeBehaviorNode != null)
                {
                    // Runtime behavior is loaded last, after columns, filters and time settings.
                    this.LoadRuntimeBehavior(runtimeBehaviorNode);
                }
            }
        }

        /// <summary>
        /// Load Alarm Mode info
        /// </summary>
        /// <param name="nodeIn">XmlNode</param>
        private void LoadAlarmMode(XmlNode nodeIn)
        {
            // The client mode is an attribute holding the enum name written by SaveAlarmMode.
            // Enum.Parse is case-sensitive here and throws on a name that is not an
            // AlarmControlType member.
            XmlNode node = nodeIn.Attributes.GetNamedItem(XMLClientMode);
            if (node != null)
            {
                this.m_ClientMode = (AlarmControlType)Enum.Parse(typeof(AlarmControlType), node.Value);
            }

            node = nodeIn.SelectSingleNode(XMLAlarmQuery);
            if (node != null)
            {
                // The query text is stored as it is, with no parsing.
                m_AlarmQuery = node.InnerText;
            }

            node = nodeIn.SelectSingleNode(XMLDefaultAckCommnet);
            if (node != null)
            {
                // The default comment is the element text and the use-default flag is an
                // attribute. A comment saved as blank loads back as an empty string.
                m_AckComment.DefaultValue = node.InnerText;
                XmlNode attribute = node.Attributes.GetNamedItem(XMLUseDefaultAckCommnet);
                if (attribute != null)
                {
                    m_AckComment.UseDefault = bool.Parse(attribute.Value);
                }
            }

            node = nodeIn.SelectSingleNode(XMLDatabaseConnectivity);
            if (node != null)
            {
                // Database connection settings are delegated to a separate loader that receives
                // the whole element.
                LoadDataBaseXML(node);
            }

            node = nodeIn.SelectSingleNode(XMLOtherSettings);
            if (node != null)
            {
                XmlNode subNode = node.SelectSingleNode(XMLMaximumRecords);
                if (subNode != null)
                {
                    // int.Parse without a culture argument uses the current culture, the same as
                    // the ToString call in SaveAlarmMode.
                    this.MaxDatabaseRecords = int.Parse(subNode.InnerText);
                }

                subNode = node.SelectSingleNode(XMLTimeRange);
                if (subNode != null)
                {
                    // The time range lives inside the other-settings element next to the maximum
                    // record count.
                    LoadTimeRangerPickerXML(subNode);
                }
            }
        }

        /// <summary>
        /// Load Color Info
        /// </summary>
        /// <param name="nodeIn">XmlNode</param>
        private void LoadColors(XmlNode nodeIn)
        {
            // Each color group (event, heading, shelve) holds separate text and background
            // sub-elements. A missing sub-element leaves only that half of the group's color
            // unchanged.
            XmlNode node = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_EventColor);
            if (node != null)
            {
                XmlNode subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (subNode != null)
                {
                    EventColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }

                subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (subNode != null)
                {
                    EventColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }
            }

            // Same layout as the event colors, applied to the heading color.
            node = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_HeadingColor);
            if (node != null)
            {
                XmlNode subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (subNode != null)
                {
                    this.HeadingColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }

                subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (subNode != null)
                {
                    this.HeadingColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }
            }

            // Same layout again, for the colors of shelved alarms.
            node = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_ShelveColor);
            if (node != null)
            {
                XmlNode subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (subNode != null)
                {
                    this.ShelveColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }

                subNode = node.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (subNode != null)
                {
                    this.ShelveColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(subNode);
                }
            }

            // Load frame color
            node = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_WindowColor);
            if (node != null)
            {
                // The window color is stored directly on its element, not in text or background
                // sub-elements, matching SaveColors.
                WindowColor = AlarmColorConstant.GetColorFromXMLElement(node);
            }

            //Load color priority
            if (this.m_AlarmColor != null)
            {
                // Priority-based alarm colors are read by m_AlarmColor from the same Colors
                // element that holds the groups above. This step is skipped when that object has
                // not been created.
                this.m_AlarmColor.LoadXML(nodeIn);
            }

            // Load flash un-acknowledged alarm
            if (m_ClientMode == AlarmControlType.CurrentAlarms || m_ClientMode == AlarmControlType.RecentAlarmsAndEvents)
            {
                // The flash setting is only read for the current-alarms and
                // recent-alarms-and-events modes. In any other mode a saved element is ignored and
                // m_FlashUnAckAlarms keeps its value.
                node = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_FlashUnAckAlarms);
                if (node != null)
                {
                    this.m_FlashUnAckAlarms = bool.Parse(node.InnerText);
                }
            }
        }

        /// <summary>
        /// Save control configuration to Xml
        /// </summary>
        /// <param name="doc">XmlDocument</param>
        /// <param name="nodeIn">XmlNode to write to</param>
        void IWellKnownClientControl.Save(XmlDocument doc, XmlNode nodeIn)
        {
            // Missing document or target node means nothing is written.
            if (doc == null || nodeIn == null)
            {
                return;
            }

            // Every section is built as a detached element first. The finished root is appended to
            // nodeIn only at the end, so if a section throws, nodeIn is left unchanged.
            XmlElement alarmModeNode = doc.CreateElement(XMLAlarmMode);
            this.SaveAlarmMode(doc, alarmModeNode);

            // The sections are attached in this order: alarm mode, colors, columns, query filter,
            // time settings, runtime behavior. Load finds them by name, so the order only affects
            // the layout of the saved document.
            XmlElement alarmNode = doc.CreateElement(XMLNodeName);
            alarmNode.AppendChild(alarmModeNode);

            XmlElement colorsNode = doc.CreateElement(AlarmColorConstant.m_xmlElm_Colors);
            this.SaveColors(doc, colorsNode);
            alarmNode.AppendChild(colorsNode);

            XmlElement columnsNode = doc.CreateElement(XMLColumnDetails);
            // Column list and sort columns go into the one element that Load passes to both
            // LoadXMLColumnList and LoadXMLSortColumns.
            this.SaveXMLColumnList(doc, columnsNode);
            this.SaveXMLSortColumns(doc, columnsNode);
            alarmNode.AppendChild(columnsNode);

            XmlElement filtersNode = doc.CreateElement(XMLQueryFilter);
            this.QueryFilters.Save(doc, filtersNode);
            alarmNode.AppendChild(filtersNode);

            XmlElement timeSettingsNode = doc.CreateElement(XMLTimeSettings);
            this.SaveTimeSettingXML(doc, timeSettingsNode);
            alarmNode.AppendChild(timeSettingsNode);

            XmlElement runtimeBehaviourNode = doc.CreateElement(XMLRuntimeBehavior);
            this.SaveRuntimeBehavior(doc, runtimeBehaviourNode);
            alarmNode.AppendChild(runtimeBehaviourNode);

            // This single append is the only change made to the caller's node.
            nodeIn.AppendChild(alarmNode);
        }

        /// <summary>
        /// Save alarm mode
        /// </summary>
        /// <param name="doc">parent document</param>
        /// <param name="nodeIn">node for alarm mode</param>
        private void SaveAlarmMode(XmlDocument doc, XmlNode nodeIn)
        {
            // The mode is written as its enum name, which LoadAlarmMode turns back with
            // Enum.Parse.
            XmlAttribute typeAtrribute = doc.CreateAttribute(XMLClientMode);
            typeAtrribute.Value = m_ClientMode.ToString();
            nodeIn.Attributes.SetNamedItem(typeAtrribute);

            XmlElement alarmQuery = doc.CreateElement(XMLAlarmQuery);
            alarmQuery.InnerText = m_AlarmQuery;
            nodeIn.AppendChild(alarmQuery);

            XmlElement defaultAckComment = doc.CreateElement(XMLDefaultAckCommnet);
            // A null, empty or whitespace-only default comment leaves the element text empty. The
            // element and its use-default attribute are still written, so loading gives an empty
            // default comment.
            if (!string.IsNullOrWhiteSpace(this.m_AckComment.DefaultValue))
            {
                defaultAckComment.InnerText = this.m_AckComment.DefaultValue;
            }

            typeAtrribute = doc.CreateAttribute(XMLUseDefaultAckCommnet);
            typeAtrribute.Value = m_AckComment.UseDefault.ToString();
            defaultAckComment.Attributes.SetNamedItem(typeAtrribute);
            nodeIn.AppendChild(defaultAckComment);

            // Database connection details are written by a separate saver into their own element,
            // mirrored by LoadDataBaseXML.
            XmlElement databaseConnectivity = doc.CreateElement(XMLDatabaseConnectivity);
            this.SaveDataBaseXML(doc, databaseConnectivity);
            nodeIn.AppendChild(databaseConnectivity);

            XmlElement otherSettings = doc.CreateElement(XMLOtherSettings);
            XmlElement maxRecords = doc.CreateElement(XMLMaximumRecords);
            // Written with the current culture through ToString and read back by int.Parse in
            // LoadAlarmMode.
            maxRecords.InnerText = this.MaxDatabaseRecords.ToString();
            otherSettings.AppendChild(maxRecords);
            XmlElement timeRange = doc.CreateElement(XMLTimeRange);
            // The time range goes inside other settings, beside the maximum record count, as
            // LoadAlarmMode expects.
            SaveTimeRangerPickerXML(doc, timeRange);
            otherSettings.AppendChild(timeRange);
            nodeIn.AppendChild(otherSettings);
        }

        /// <summary>
        /// Save color info.
        /// </summary>
        /// <param name="doc">parent document</param>
        /// <param name="nodeIn">node for alarm mode</param>
        private void SaveColors(XmlDocument doc, XmlNode nodeIn)
        {
            // The nody variable and the eveForeColor/eveBackColor locals are reused for all three
            // color groups. Each new element is created before it is filled, so no group shares an
            // element with another.
            XmlElement eveColor = doc.CreateElement(AlarmColorConstant.m_xmlElm_EventColor);

            XmlElement nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
            Color eveForeColor = this.EventColor.ForeGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveForeColor);
            eveColor.AppendChild(nody);

            nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
            Color eveBackColor = this.EventColor.BackGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveBackColor);
            eveColor.AppendChild(nody);
            nodeIn.AppendChild(eveColor);

            // The heading group uses the same text/background sub-element layout as the event
            // group.
            XmlElement heaColor = doc.CreateElement(AlarmColorConstant.m_xmlElm_HeadingColor);

            nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
            eveForeColor = this.HeadingColor.ForeGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveForeColor);
            heaColor.AppendChild(nody);

            nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
            eveBackColor = this.HeadingColor.BackGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveBackColor);
            heaColor.AppendChild(nody);
            nodeIn.AppendChild(heaColor);

            // The shelve group follows the same layout.
            XmlElement shlColor = doc.CreateElement(AlarmColorConstant.m_xmlElm_ShelveColor);

            nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
            eveForeColor = this.ShelveColor.ForeGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveForeColor);
            shlColor.AppendChild(nody);

            nody = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
            eveBackColor = this.ShelveColor.BackGround;
            AlarmColorConstant.CreateColorElement(doc, nody, eveBackColor);
            shlColor.AppendChild(nody);
            nodeIn.AppendChild(shlColor);

            // The window color is written straight onto its element with no sub-elements, which is
            // what LoadColors reads.
            XmlElement wndColor = doc.CreateElement(AlarmColorConstant.m_xmlElm_WindowColor);
            Color wndBackColor = WindowColor;
            AlarmColorConstant.CreateColorElement(doc, wndColor, wndBackColor);
            nodeIn.AppendChild(wndColor);

            // Save color priority
            this.AlarmColor.SaveXML(doc, nodeIn);

            // Save flash un-acknowledged alarm
            if (m_ClientMode == AlarmControlType.CurrentAlarms || m_ClientMode == AlarmControlType.RecentAlarmsAndEvents)
            {
                // Written only in the two modes where LoadColors reads it, so the save and load
                // conditions match.
                XmlElement flashUnAckAlarms = doc.CreateElement(AlarmColorConstant.m_xmlElm_FlashUnAckAlarms);
                flashUnAckAlarms.InnerText = m_FlashUnAckAlarms.ToString();
                nodeIn.AppendChild(flashUnAckAlarms);
            }
        }

        /// <summary>
        /// Configuration Content Localization
        /// Invoked by the AF framework for a client for localizing content</summary>
        /// <param name="content">strings to be localized</param>
        void IWellKnownClientControl.SetLocalizedContent(Dictionary<int, string> content)
        {
            // An empty dictionary changes nothing. Otherwise content is keyed by column index,
            // with key i giving the display name of column i. For three columns, keys 0, 1 and 2
            // must all be present or the indexer throws KeyNotFoundException.
            if (content.Count > 0)
            {
                // The context must hold a ConfigInformation under the ConfigInfo key for the loop
                // below to run.
                ConfigInformation column = this.m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;

                for (int i = 0; i < column.ColumnList.Count; i++)
                {
                    column.ColumnList[i].DisplayName = content[i];
                }

                // The renamed configuration is stored back under the same key. BindHeader then
                // redraws the grid headers with the new names.
                this.m_UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), column);
                ColumnsManager.BindHeader();
            }
        }
        #endregion Implement IWellKnownClientControl

        #region Implement IRuntimeEvents

        /// <summary>
        /// For the IRuntimeEvents
        /// Invoked by the AF framework when the client instance receives the message that the container object is 
        /// about to be hidden.</summary>
        void IRuntimeEvents.OnHide()
        {
            // With no expression list there is nothing to suspend, and the method returns before
            // timer3 is touched.
            if (this.m_ExpressionDataList == null)
            {
                return;
            }

            // A handle greater than zero marks a live subscription. Each one is suspended and
            // marked not activated so OnShow knows to activate it again.
            int count = m_ExpressionDataList.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.m_ExpressionDataList[i].SubscriptionHandle > 0)
                {
                    Logger.GetLog().Trace("OnHide: Suspend " + m_ExpressionDataList[i].Expression.ExpressionString + " handle=" + m_ExpressionDataList[i].SubscriptionHandle);
                    this.m_SubscriptionService.Suspend(m_ExpressionDataList[i].SubscriptionHandle);
                    this.m_ExpressionDataList[i].IsActivated = false;
                }
            }

            // Stopping timer3 pauses its periodic work while the container is hidden. OnShow turns
            // it back on.
            this.timer3.Enabled = false;
        }

        /// <summary>
        /// For the IRuntimeEvents
        /// Invoked by the AF framework when the container object is moved in the Graphic Editor at design time.
        /// </summary>
        /// <param name="newOwningObject"></param>
        void IRuntimeEvents.OnOwningObjectChange(string newOwningObject) { }

        /// <summary>
        /// For the IRuntimeEvents
        /// Invoked by the AF framework when the client instance receives the message that the container object is 
        /// about to be displayed, or the GraphicViewer is about to display again after the From View service is called.
        /// </summary>
        void IRuntimeEvents.OnShow()
        {
            if (this.m_ExpressionDataList == null)
            {
                return;
            }

            int count = m_ExpressionDataList.Count;
            for (int i = 0; i < count; i++)
            {
                // Only live subscriptions not already activated are activated, so an extra OnShow
                // without a matching OnHide does not activate a handle twice.
                if (m_ExpressionDataList[i].SubscriptionHandle > 0 && !m_ExpressionDataList[i].IsActivated)
                {
                    Logger.GetLog().Trace("OnShow: Active " + m_ExpressionDataList[i].Expression.ExpressionString + " handle=" + m_ExpressionDataList[i].SubscriptionHandle);
                    this.m_SubscriptionService.Activate(m_ExpressionDataList[i].SubscriptionHandle);
                    m_ExpressionDataList[i].IsActivated = true;
                }
            }

            // Alarm querying starts after the expression subscriptions are active again.
            this.StartQueryAlarms();

            // If the provider reports that subscribing failed because the alarm list could not be
            // locked, timer4 is started and m_ReSubscribeAlarms is set. Otherwise both are
            // cleared, so a retry left over from an earlier show stops.
            if( alarmProvider != null && 
                alarmProvider.IsSubscriptionFailedDueToFailureToLockAlarmList())
            {
                MessageUtil.LogInfoMessage(FENTEVEX_Error.Warning_ReSubscribe);
                timer4.Enabled = true;
                m_ReSubscribeAlarms = true;
            }
            else
            {
                timer4.Enabled = false;
                m_ReSubscribeAlarms = false;
            }

            // timer3 is restarted last, after the subscriptions and the query are running.
            this.timer3.Enabled = true;
        }

        /// <summary>
        /// For the IRuntimeEvents
        /// The AF GraphicViewer calls this method when it is about to be disposed.
        /// Release resourcewhen the graphic viewer is about to close. OnRemove scripting function can also trigger
        /// this method
        /// </summary>
        void IRuntimeEvents.OnShutDown()
        {
            // The closing state is set before anything is unsubscribed or disposed.
            this.SetIsClosing();
            this.DeSubscribe();

            // Removing the handler before disposing stops timer4_Tick from running during
            // teardown. Setting the field to null lets the null check skip this block on a later
            // shutdown.
            if (timer4 != null)
            {
                timer4.Enabled = false;
                timer4.Tick -= new EventHandler(this.timer4_Tick);
                timer4.Dispose();
                timer4 = null;
            }

            StopTimer();

            // ShutDown is raised only after subscriptions and timers are released, so
            // listeners see a control that is already stopped.
            if (ShutDown != null)
            {
                ShutDown.Invoke();
            }
        }

        /// <summary>
        /// Unsubscribe all subscription as they might not be unsubscribed if
        /// it is not closed via "Stop"
        /// </summary>
        private void UnsubscribeExpressions()
        {
            // The try block covers the whole loop, so an exception on one handle skips the
            // remaining handles. The error is logged and not rethrown. Handles are not reset here
            // and the list is left as it is.
            if (this.m_ExpressionDataList != null)
            {
                try
                {
                    int count = this.m_ExpressionDataList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (m_ExpressionDataList[i].SubscriptionHandle > 0)
                        {
                            m_SubscriptionService.Unsubscribe(m_ExpressionDataList[i].SubscriptionHandle);
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_UnSubscribe_Expression", new object[] { e.Message }));
                }
            }
        }

        /// <summary>
        /// Invoked by the AF framework when the client instance receives the message that the container object is 
        /// about to be instanitated by the Graphic Viewer. The implementation of this method should perform 
        /// all the general initialization in adding configuration parameters to the user interface context and
        /// constructing the data source viewer.
        /// </summary>
        void IRuntimeEvents.OnStartup()
        {
            // System subscriptions, the operator subscription and the column detail control are
            // created only at run time. In design mode, only Startup fires.
            if (!this.DesignTimeMode)
            {
                // Subscriptions to the three operator tags are created before SubscribeOperator
                // runs.
                CreateSystemSubscription("Intouch:$Operator");
                CreateSystemSubscription("Intouch:$OperatorName");
                CreateSystemSubscription("Intouch:$OperatorDomain");
                // isClosing is cleared before the operator subscription so the control runs as
                // open after startup. OnShutDown sets the closing state again.
                this.isClosing = false;
                this.SubscribeOperator();

                // The column detail control gets a reference back to this grid so it can work on
                // its columns.
                columnsDetailsControl = new ColumnsDetailControl();
                columnsDetailsControl.GridControl = this;
            }

            // Startup is raised after run-time setup, so listeners can use the operator
            // subscriptions and the column detail control.
            if (Startup != null)
            {
                Startup.Invoke();
            }
        }
        #endregion Implement IRuntimeEvents

        #region Implement IUndoRedo

        /// <summary>
        /// "Invoked by the AF framework when any undo/redo data should be discarded;
        /// for instance, if the graphic editor is closed with changes pending."
        /// </summary>
        /// <param name="property">property name</param>
        /// <param name="value">property value</param>
        void IUndoRedo.Dispose(object property, object value)
        {
            // The property argument is cast to string, so it must be one of these keys:
            // XMLQueryFilter, "Colors", XMLRuntimeBehavior, XMLAlarmMode, "TimeFormatAndZone" or
            // "ColumnsDetail". The keys must match those passed to AddUndoRedo, as "Colors" is in
            // the ColorsProperty setter. An unknown key is ignored and its value is not disposed.
            if ((string)property == XMLQueryFilter)
            {
                (value as FilterProperty).Dispose();
            }
            else if ((string)property == "Colors")
            {
                (value as ColorsProperty).Dispose();
            }
            else if ((string)property == XMLRuntimeBehavior)
            {
                (value as RuntimeBehaviorProperty).Dispose();
            }
            else if ((string)property == XMLAlarmMode)
            {
                (value as AlarmModeEntity).Dispose();
            }
            else if ((string)property == "TimeFormatAndZone")
            {
                (value as TimeFormatAndZoneEntity).Dispose();
            }
            else if ((string)property == "ColumnsDetail")
            {
                (value as ColumnsDetailEntity).Dispose();
            }
        }

        /// <summary>
        /// "Invoked by the AF framework when the client instance receives the message that undo/redo data should be processed;
        /// for instance, when the user presses CTL+Z."
        /// </summary>
        /// <param name="property">property name</param>
        /// <param name="value">property value</param>
        void IUndoRedo.ProcessUndoRedo(object property, object value)
        {
            // The temporary default filter parameter is removed on every undo or redo, whatever
            // property is being restored.
            this.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
            if ((string)property == XMLQueryFilter)
            {
                QueryFiltersEntity = (FilterProperty)value;
            }
            else if ((string)property == "Colors")
            {
                // Restoring goes through the property setter, which first records the current
                // state. For example, undoing a color change passes the stored clone here. The
                // ColorsProperty setter clones the current colors into a new undo/redo entry and
                // then applies the restored values, which gives the host something to redo.
                ColorsProperty = (ColorsProperty)value;
            }
            else if ((string)property == XMLRuntimeBehavior)
            {
                RuntimeBehaviorProperty = (RuntimeBehaviorProperty)value;
            }
            else if ((string)property == XMLAlarmMode)
            {
                AlarmModeEntity = (AlarmModeEntity)value;
            }
            else if ((string)property == "TimeFormatAndZone")
            {
                TimeFormatAndZoneEntity = (TimeFormatAndZoneEntity)value;
            }
            else if ((string)property == "ColumnsDetail")
            {
                ColumnsDetailEntity = (ColumnsDetailEntity)value;
                // Column detail is the only restore that also rebinds the grid columns. The other
                // properties rely on the Invalidate below.
                this.ColumnsManager.BindColumns();
            }

            // Repaints the control after any restore, including one with an unknown key.
            this.Invalidate();
        }
        #endregion Implement IUndoRedo

        #region Property

        /// <summary>
        /// Color and Fonts
        /// </summary>
        internal ColorsProperty ColorsProperty
        {
            get
            {
                // The holder object is created once and then refreshed from the live color
                // properties on every read. Callers always get the same instance with current
                // values, so anything kept over time must be cloned.
                if (this.m_ColorsProperty == null) this.m_ColorsProperty = new ColorsProperty();
                this.m_ColorsProperty.AlarmColor = this.AlarmColor;
                this.m_ColorsProperty.EventColor = this.EventColor;
                this.m_ColorsProperty.FlashUnAckAlarms = this.FlashUnAckAlarms;
                this.m_ColorsProperty.GridColor = this.GridColor;
                this.m_ColorsProperty.HeadingColor = this.HeadingColor;
                this.m_ColorsProperty.WindowColor = this.WindowColor;
                this.m_ColorsProperty.ShelveColor = this.ShelveColor;
                return this.m_ColorsProperty;
            }
            set
            {
                // With no undo service the change is applied without recording an undo step.
                if (this.m_UndoService != null)
                {
                    // The snapshot is cloned before any field is overwritten. The getter reads
                    // live values, so a clone taken after the assignments would record the new
                    // colors instead of the old ones.
                    this.m_UndoService.AddUndoRedo("Colors", this.ColorsProperty.Clone(), FENTEVEX_Description.Colors_Undo_Descrition, this as IUndoRedo);
                }

                this.AlarmColor = value.AlarmColor;
                this.EventColor = value.EventColor;
                this.FlashUnAckAlarms = value.FlashUnAckAlarms;
                this.GridColor = value.GridColor;
                this.HeadingColor = value.HeadingColor;
                this.WindowColor = value.WindowColor;
                this.ShelveColor = value.ShelveColor;
                // The incoming object becomes the holder. Its fields are overwritten from the live
                // properties on the next get.
                this.m_ColorsProperty = value;
            }
        }
        #endregion Property
    }
}
