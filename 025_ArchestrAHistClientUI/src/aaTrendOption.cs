/*
 * Holds a trend's chart options and moves them to and from a binary stream and an XML ChartOptions
 * element. The options cover pen selector and context menu visibility, retrieval mode, time range
 * and duration, refresh and freeze intervals, precision, labels and background colour. Binary Load
 * and Save handle the same fields in one fixed order, and both choose the date format from
 * Version, so Version must already hold the stored value before Load is called. XML loading falls
 * back to defaults, or leaves a field unchanged, when an attribute is absent or unparsable, and it
 * clamps freeze, refresh and custom durations. The copy constructor and Clone produce copies but
 * differ in how EndTime is carried.
 */
using System;
using System.Xml.XPath;
using System.Xml;
using System.Drawing;
using System.Globalization;
using ElleLix.HistClient.Database;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ElleLix.HistClient.Util;

namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// The Trend's options are saved with this class.
    /// </summary>
    public class aaTrendOption : IDisposable
    {
        /// <summary>
        /// Numeric values are what m_labelsDisplay stores. The names are what the XML Labels
        /// attribute holds.
        /// </summary>
        public enum aaLabelsType
        {
            All = 0,
            None = 1
        }

        /// <summary>
        /// Element and attribute names shared by the XML Load and Save, so both sides use the same
        /// spelling.
        /// </summary>
        private const string xmlElement_ChartOptions = "ChartOptions";
        private const string xmlElement_BackGroundColor = "BackGroundColor";
        private const string xmlAttribute_PenSelector = "PenSelector";
        private const string xmlAttribute_RuntimeContextMenu = "RuntimeContextMenu";
        private const string xmlAttribute_DecimalPlaces = "DecimalPlaces";
        private const string xmlAttribute_Labels = "Labels";
        private const string xmlElement_FreezeUnfreeze = "FreezeUnFreeze";
        private const string xmlAttribute_AllowFreezeUnfreeze = "AllowFreezeUnFreeze";
        private const string xmlAttribute_FreezeDuration = "FreezeDuration";
        private const string xmlElement_Refresh = "Refresh";
        private const string xmlAttribute_RefreshInterval = "RefreshInterval";
        private const string xmlAttribute_RefreshChart = "RefreshChart";
        private const string xmlAttribute_RefreshChartInterval = "RefreshChartInterval";
        private const string xmlElement_Retrieval = "Retrieval";
        private const string xmlAttribute_RetrievalMode = "RetrievalMode";
        private const string xmlElement_TrendDuration = "TrendDuration";
        private const string xmlElement_CustomDuration = "CustomDuration";
        /// <summary>
        /// Internal so other classes in the assembly can set it directly; SetDefaultValues and
        /// Validate both reset it to false.
        /// </summary>
        internal bool m_hasErrors = false;
        private bool m_showSelector;
        /// <summary>
        /// The value of show pen selector property--Whether to show pen configuration window in the run time.
        /// </summary>
        public bool ShowSelector
        {
            get { return m_showSelector; }
            set { m_showSelector = value; }
        }
        private bool m_showContextMenu;
        /// <summary>
        /// The value of show context menu property--Whether to show context menu in the run time.
        /// </summary>
        public bool ShowContextMenu
        {
            get { return m_showContextMenu; }
            set { m_showContextMenu = value; }
        }
        /// <summary>
        /// Stored as int but holds an aaRetrievalMode value; the XML Save casts it back to write
        /// the mode's name.
        /// </summary>
        private int m_retrivalMode = 0;
        /// <summary>
        /// Whether it is the Current or History mode.
        /// </summary>
        public int RetrivalMode
        {
            get { return m_retrivalMode; }
            set { m_retrivalMode = value; }
        }
        /// <summary>
        /// Duration in milliseconds: SetDefaultValues uses 5*60*1000 for five minutes, and the
        /// custom-duration XML path converts a TimeSpan to milliseconds.
        /// </summary>
        private long m_duration;
        private DateTime m_startTime;
        private DateTime m_EndTime;
        private aaTimeRangeEnumeration m_rangeEnumeration;
        private ICustomConfigurationSite m_editorSite;
        /// <summary>
        /// The start time of the Trend. This used in Current and History 
        /// time range.
        /// </summary>
        public DateTime StartTime
        {
            get { return this.m_startTime; }
            set { this.m_startTime = value; }
        }
        /// <summary>
        /// The end time of the Trend. This used only in History time.
        /// </summary>
        public DateTime EndTime
        {
            get { return this.m_EndTime; }
            set { this.m_EndTime = value; }
        }
        /// <summary>
        /// A time enumeration specifying the Pen's time range.
        /// </summary>
        public aaTimeRangeEnumeration RangeEnumeration
        {
            get { return this.m_rangeEnumeration; }
            set { this.m_rangeEnumeration = value; }
        }

        /// <summary>
        /// Whether there's errors in validation compilation.
        /// </summary>
        internal bool HasErrors
        {
            get { return this.m_hasErrors; }
        }
        /// <summary>
        /// The duration of the Pen's time range.
        /// </summary>
        public long Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        private decimal m_freshSecond;
        /// <summary>
        /// The duration to refresh the Trend values.
        /// </summary>
        public decimal FreshSecond
        {
            get { return m_freshSecond; }
            set { m_freshSecond = value; }
        }

        private bool m_allowFreeze;
        /// <summary>
        /// The value specifying whether the Trendcan be frozen by the user.
        /// </summary>
        public bool AllowFreeze
        {
            get { return m_allowFreeze; }
            set { m_allowFreeze = value; }
        }

        private decimal m_freezeSecond;
        /// <summary>
        /// The duration for which the Trend should be frozen.
        /// </summary>
        public decimal FreezeSecond
        {
            get { return m_freezeSecond; }
            set { m_freezeSecond = value; }
        }

        /// <summary>
        /// Set by the binary Load from the range enumeration, true for Replay or History. It is not
        /// carried by the copy constructor, Clone or either Save.
        /// </summary>
        bool Inreplaymode = false;
        /// <summary>
        /// A bool value specifying whether the Trend is in replaymode.
        /// </summary>
        public bool InReplayMode
        {
            get { return Inreplaymode; }
            set { Inreplaymode = value; }
        }

        /// <summary>
        /// Selects the binary date format in Load and Save: 3 or higher uses DateTime binary
        /// values, 2 uses culture-tagged strings, anything lower uses plain strings.
        /// </summary>
        private int m_version = 0;
        /// <summary>
        /// An integer specifying the version number of the Trend.
        /// </summary>
        public int Version
        {
            get { return this.m_version; }
            set { this.m_version = value; }
        }

        private int m_PenPrecision = 0;
        /// <summary>
        /// The value of pen precision property--precision of Y axes scale.
        /// </summary>
        public int PenPrecision
        {
            get { return m_PenPrecision; }
            set { m_PenPrecision = value; }
        }

        /// <summary>
        /// Invariant-culture provider passed to the Convert.ToInt32 calls in the binary Save.
        /// </summary>
        IFormatProvider provider = new CultureInfo(CultureInfo.InvariantCulture.ToString());

        private bool m_enableRefreshChart;
        /// <summary>
        /// The value of EnableRefreshChart property--A values specifies whether to automatically refresh the Trend data.
        /// </summary>
        public bool EnableRefreshChart
        {
            get { return m_enableRefreshChart; }
            set { m_enableRefreshChart = value; }
        }

        private int m_refreshChartInterval;
        /// <summary>
        /// The value of RefreshChartInterval property.
        /// </summary>
        public int RefreshChartInterval
        {
            get { return m_refreshChartInterval; }
            set { m_refreshChartInterval = value; }
        }

        private Color m_trendBackGroundColor;
        /// <summary>
        /// The value of TrendBackGroundColor property--Trend Background Color.
        /// </summary>
        public Color TrendBackGroundColor
        {
            get { return m_trendBackGroundColor; }
            set { m_trendBackGroundColor = value; }
        }
        /// <summary>
        /// Holds an aaLabelsType value as an int.
        /// </summary>
        private int m_labelsDisplay;
        public int TrendLabelsDisplay
        {
            get { return m_labelsDisplay; }
            set { m_labelsDisplay = value; }
        }

        #region Default Constructor
        /// <summary>
        /// Leaves every field at its CLR default (Version 0, times at DateTime.MinValue). Use the
        /// copy constructor with null, or Clear, to get the documented defaults.
        /// </summary>
        public aaTrendOption()
        {
            
        }
        #endregion

        #region Copy Constructor
        /// <summary>
        /// A null source produces a defaults-filled option rather than an exception. A non-null
        /// source is copied field for field, including EndTime as stored.
        /// </summary>
        public aaTrendOption(aaTrendOption src)
        {
            if (src != null)
            {
                this.ShowSelector = src.ShowSelector;
                this.ShowContextMenu = src.ShowContextMenu;
                this.RetrivalMode = src.RetrivalMode;
                this.Duration = src.Duration;
                this.m_rangeEnumeration = src.m_rangeEnumeration;
                this.m_startTime = src.m_startTime;
                this.m_EndTime = src.m_EndTime;
                this.FreshSecond = src.FreshSecond;
                this.FreezeSecond = src.FreezeSecond;
                this.AllowFreeze = src.AllowFreeze;
                this.EnableRefreshChart = src.EnableRefreshChart;
                this.RefreshChartInterval = src.RefreshChartInterval;
                this.PenPrecision = src.PenPrecision;
                this.TrendBackGroundColor = src.TrendBackGroundColor;
                this.TrendLabelsDisplay = src.TrendLabelsDisplay;
                Version = src.Version;
            }
            else
            {
                this.SetDefaultValues();
            }            
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///Clone the TrendOption.
        /// </summary>
        public aaTrendOption Clone()
        {
            // Unlike the copy constructor, the end time is carried over only for History and
            // Replay ranges. Every other range gets the current time, since those ranges end now.
            aaTrendOption option = new aaTrendOption();
            option.m_showSelector = this.m_showSelector;
            option.m_showContextMenu = this.m_showContextMenu;
            option.m_retrivalMode = this.m_retrivalMode;
            option.m_duration = this.m_duration;
            option.m_startTime = this.m_startTime;
            if (this.m_rangeEnumeration == aaTimeRangeEnumeration.History ||
                this.m_rangeEnumeration == aaTimeRangeEnumeration.Replay)
            {
                option.m_EndTime = this.m_EndTime;
            }
            else
            {
                option.EndTime = DateTime.Now;
            }
            option.m_rangeEnumeration = this.m_rangeEnumeration;
            option.m_freshSecond = this.m_freshSecond;
            option.m_freezeSecond = this.m_freezeSecond;
            option.m_allowFreeze = this.m_allowFreeze;
            option.m_PenPrecision = this.m_PenPrecision;
            option.m_refreshChartInterval = this.m_refreshChartInterval;
            option.m_enableRefreshChart = this.m_enableRefreshChart;
            option.m_trendBackGroundColor = this.m_trendBackGroundColor;
            option.m_labelsDisplay = this.m_labelsDisplay;
            option.Version = Version;
            return option;
        }
        #endregion



        #region private Methods
        /// <summary>
        /// A local function. Set default values for the properties of TrendOption.
        /// </summary>
        private void SetDefaultValues()
        {
            // Defaults describe a five-minute window ending now: Duration 300000 ms, start = now
            // minus 5 minutes, range Last5Min. Version 3 makes the next binary Save use the
            // DateTime binary format.
            this.ShowSelector = false;
            this.ShowContextMenu = true;
            RetrivalMode = (int)aaRetrievalMode.Cyclic;
            Duration = 5 * 60 * 1000;
            this.m_EndTime = DateTime.Now;
            m_startTime = (DateTime.Now).Subtract(new TimeSpan(0, 5, 0));
            this.m_rangeEnumeration = aaTimeRangeEnumeration.Last5Min;
            FreshSecond = 1M;
            FreezeSecond = 600M;
            AllowFreeze = false;
            EnableRefreshChart = true;
            RefreshChartInterval = 100;
            PenPrecision = 0;
            TrendBackGroundColor = Color.White;
            m_hasErrors = false;
            m_labelsDisplay = Convert.ToInt32(aaLabelsType.All);
            Version = 3;
        }
        #endregion

        internal ICustomConfigurationSite EditorSite
        {
            set { m_editorSite = value; }
        }

        /// <summary>
        /// Clear all settings and load the defaults values.
        /// </summary>
        public void Clear()
        {
            this.SetDefaultValues();
        }

        /// <summary>
        /// This function is used to validate the TrendOption.
        /// </summary>
        /// <param name="compileData">The compile data with this symbol</param>
        public void Validate(ICompiledData compileData)
        {
            // Only clears the error flag, so HasErrors reads false after any call.
            this.m_hasErrors = false;
        }

        /// <summary>
        /// Load TrendOption contents through the IBinaryReader.
        /// </summary>
        /// <param name="reader">The IBinaryReader object through which the contents of TrendOption is read.</param>
        public void Load(IBinaryReader reader)
        {            
           // Fields are read in exactly the order the binary Save writes them. Reordering either
           // method without the other shifts every later value.
           this.m_showSelector = reader.ReadBoolean();
            this.m_showContextMenu = reader.ReadBoolean();
            this.m_retrivalMode = reader.ReadInt32();
            this.m_duration = reader.ReadInt64();
            // Version is not read from the stream, so the caller must set it to the saved value
            // first or the date fields are read in the wrong format.
            if (Version >= 3)
            {
                this.m_startTime = DateTime.FromBinary(reader.ReadInt64());
                this.m_EndTime = DateTime.FromBinary(reader.ReadInt64());
            }
            else if (Version == 2)
            {
                // Version 2 stored the writer's culture LCID ahead of the two date strings, so
                // they are parsed with the culture that produced them.
                int LCID = reader.ReadInt32();
                CultureInfo tempCultureInfo = new CultureInfo(LCID);
                this.m_startTime = Convert.ToDateTime(reader.ReadString(), tempCultureInfo);
                this.m_EndTime = Convert.ToDateTime(reader.ReadString(), tempCultureInfo);

            }
            else
            {
                // Versions below 2 stored plain strings, parsed here with the current culture.
                this.m_startTime = Convert.ToDateTime(reader.ReadString());
                this.m_EndTime = Convert.ToDateTime(reader.ReadString());
            }
            this.m_rangeEnumeration = (aaTimeRangeEnumeration)reader.ReadInt32();
            // Replay and History ranges mark the trend as being in replay mode.
            if (this.m_rangeEnumeration == aaTimeRangeEnumeration.Replay || this.m_rangeEnumeration == aaTimeRangeEnumeration.History)
            {
                InReplayMode = true;
            }
            else
            {
                InReplayMode = false;
            }
            this.m_freshSecond = reader.ReadDecimal();
            this.m_freezeSecond = reader.ReadDecimal();
            this.m_allowFreeze = reader.ReadBoolean();
            this.m_PenPrecision = reader.ReadInt32();
            this.m_enableRefreshChart = reader.ReadBoolean();
            this.m_refreshChartInterval = reader.ReadInt32();
            this.m_labelsDisplay = reader.ReadInt32();
            // The colour was stored as its 32-bit ARGB value; Color.White, for example,
            // round-trips as -1.
            this.m_trendBackGroundColor = Color.FromArgb(reader.ReadInt32());
        }

        /// <summary>
        ///  Load TrendOption contents from the xml configuration node.
        /// </summary>
        /// <param name="node">The xml node whose contents are to be read.</param>
        public void Load(IXPathNavigable node)
        {
            // Anything that is not an XmlNode, or a node without a ChartOptions child, leaves
            // every field unchanged.
            XmlNode symbol_ConfigurationNode = node as XmlNode;
            if (symbol_ConfigurationNode != null)
            {
                XmlNode chartoptions = symbol_ConfigurationNode.SelectSingleNode(xmlElement_ChartOptions);
                if (chartoptions != null)
                {
                    XmlNode tempnode = chartoptions.Attributes.GetNamedItem(xmlAttribute_PenSelector);
                    // A missing or unparsable attribute falls back to the default. A failed
                    // TryParse has already overwritten the field, so the reassignment is needed.
                    if (tempnode == null || !Boolean.TryParse(tempnode.Value, out this.m_showSelector))
                    {
                        this.m_showSelector = false;
                    }
                    XmlNode backgroundcolor = chartoptions.SelectSingleNode(xmlElement_BackGroundColor);
                    if (backgroundcolor != null)
                    {
                        // The background colour changes only when its element exists; otherwise
                        // the current colour is kept.
                        TrendBackGroundColor = aaPenItem.LoadColorFromXml(backgroundcolor);
                    }
                    tempnode = chartoptions.Attributes.GetNamedItem(xmlAttribute_RuntimeContextMenu);
                    if (tempnode == null || !Boolean.TryParse(tempnode.Value, out this.m_showContextMenu))
                    {
                        this.m_showContextMenu = true;
                    }
                    tempnode = chartoptions.Attributes.GetNamedItem(xmlAttribute_DecimalPlaces);
                    if (tempnode == null || !Int32.TryParse(tempnode.Value, out this.m_PenPrecision))
                    {
                        this.m_PenPrecision = 0;
                    }
                    tempnode = chartoptions.Attributes.GetNamedItem(xmlAttribute_Labels);
                    aaLabelsType tempLabelEnum;
                    // A missing or unrecognised Labels value leaves m_labelsDisplay as it was.
                    if (tempnode != null && Enum.TryParse<aaLabelsType>(tempnode.Value, out tempLabelEnum))
                    {
                        this.m_labelsDisplay = (int)tempLabelEnum;
                    }                   
                    XmlNode freeze = chartoptions.SelectSingleNode(xmlElement_FreezeUnfreeze);
                    if (freeze != null)
                    {
                        tempnode = freeze.Attributes.GetNamedItem(xmlAttribute_AllowFreezeUnfreeze);
                        if (tempnode == null || !Boolean.TryParse(tempnode.Value, out this.m_allowFreeze))
                        {
                            this.m_allowFreeze = false;
                        }
                        tempnode = freeze.Attributes.GetNamedItem(xmlAttribute_FreezeDuration);
                        // Parsed with the current culture. A missing or invalid value becomes 600
                        // seconds, written as Decimal(600000 with scale 3) = 600.000.
                        if (tempnode == null || !Decimal.TryParse(tempnode.Value, out this.m_freezeSecond))
                        {
                            this.m_freezeSecond = new Decimal(600000, 0, 0, false, 3);
                        }
                        // Caps the freeze duration at 100000, so an input of 250000 ends as
                        // 100000.
                        if (this.m_freezeSecond > new Decimal(100000))
                        {
                            this.m_freezeSecond = (new Decimal(100000));
                        }
                    }
                    
                    XmlNode freshtime = chartoptions.SelectSingleNode(xmlElement_Refresh);
                    if (freshtime != null)
                    {
                        tempnode = freshtime.Attributes.GetNamedItem(xmlAttribute_RefreshInterval);
                        // A missing or invalid refresh interval becomes 1 second, Decimal(1000
                        // with scale 3) = 1.000; larger values are capped at 300.
                        if (tempnode == null || !Decimal.TryParse(tempnode.Value, out this.m_freshSecond))
                        {
                            this.m_freshSecond = new Decimal(1000, 0, 0, false, 3);
                        }
                        if (this.m_freshSecond > new Decimal(300))
                        {
                            this.m_freshSecond = (new Decimal(300));
                        }

                        tempnode = freshtime.Attributes.GetNamedItem(xmlAttribute_RefreshChart);
                        if (tempnode == null || !Boolean.TryParse(tempnode.Value, out this.m_enableRefreshChart))
                        {
                            this.m_enableRefreshChart = true;
                        }

                        tempnode = freshtime.Attributes.GetNamedItem(xmlAttribute_RefreshChartInterval);
                        if (tempnode == null || !Int32.TryParse(tempnode.Value, out this.m_refreshChartInterval))
                        {
                            this.m_refreshChartInterval = 100;
                        }
                    }

                    XmlNode retrieval = chartoptions.SelectSingleNode(xmlElement_Retrieval);
                    if (retrieval != null)
                    {
                        tempnode = retrieval.Attributes.GetNamedItem(xmlAttribute_RetrievalMode);

                        aaRetrievalMode RetrievalMode;
                        // An absent or unrecognised retrieval mode keeps the current value.
                        if (tempnode != null && Enum.TryParse<aaRetrievalMode>(tempnode.Value, out RetrievalMode))
                        {
                            this.m_retrivalMode = (int)RetrievalMode;
                        }

                        XmlNode TrendDuration = retrieval.SelectSingleNode(xmlElement_TrendDuration);
                        if (TrendDuration != null)
                        {
                            // Enum.Parse throws on a name that is not an aaTimeRangeEnumeration
                            // member. The return skips the CustomDuration check, so a named range
                            // wins when both elements exist.
                            this.m_rangeEnumeration = (aaTimeRangeEnumeration)Enum.Parse(typeof(aaTimeRangeEnumeration), TrendDuration.InnerText);
                            return;
                        }
                        TrendDuration = retrieval.SelectSingleNode(xmlElement_CustomDuration);
                        if (TrendDuration != null)
                        {
                            this.m_rangeEnumeration = (aaTimeRangeEnumeration)0; //Custom duration is 0;
                            // The text is an XML Schema duration. For example "PT10M" gives 600000
                            // ms.
                            TimeSpan cusDuration = XmlConvert.ToTimeSpan(TrendDuration.InnerText);
                            m_duration = (long)cusDuration.TotalMilliseconds;
                            // The cap equals 731 days minus one millisecond.
                            if (m_duration > 63158399999L)
                            {
                                //Pen can only display a max time span of about two years.
                                m_duration = 63158399999L;
                            }
                        }
                    }
                }
            }
        }
               
        /// <summary>
        /// Save TrendOption contents through the IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter object through which the contents of TrendOption is saved.</param>
        public void Save(IBinaryWriter writer)
        {
            // Write order must match the binary Load read order field for field.
            writer.Write(this.m_showSelector);
            writer.Write(this.m_showContextMenu);
            writer.Write(System.Convert.ToInt32(this.m_retrivalMode, provider));
            writer.Write(this.m_duration);
            // The date format follows Version, so Version must be set before saving and restored
            // to the same value before loading.
            if (Version >= 3)
            {
                writer.Write(this.m_startTime.ToBinary());
                writer.Write(this.m_EndTime.ToBinary());
            }
            else if (Version == 2)
            {
                // Version 2 writes the current culture's LCID ahead of the strings so Load can
                // parse them with that culture.
                writer.Write(CultureInfo.CurrentCulture.LCID);
                writer.Write(this.m_startTime.ToString());
                writer.Write(this.m_EndTime.ToString());
            }
            else
            {
                writer.Write(this.m_startTime.ToString());
                writer.Write(this.m_EndTime.ToString());
            }           
            writer.Write(Convert.ToInt32(this.m_rangeEnumeration));
            writer.Write(this.m_freshSecond);
            writer.Write(this.m_freezeSecond);
            writer.Write(this.m_allowFreeze);
            writer.Write(this.m_PenPrecision);
            writer.Write(this.m_enableRefreshChart);
            writer.Write(this.m_refreshChartInterval);
            writer.Write(this.m_labelsDisplay);
            // The colour is written as its ARGB int, which Load restores with Color.FromArgb.
            writer.Write(Convert.ToInt32(m_trendBackGroundColor.ToArgb(), provider));
        }

        /// <summary>
        /// Convert the TrendOption to xml and save it.
        /// </summary>
        /// <param name="document">The XML document where Configuration node is being written to.</param>
        /// <param name="nodeIn">The xml node to which the chart options are appended.</param>
        public void Save(IXPathNavigable document, IXPathNavigable nodeIn)
        {
            XmlNode docNode = nodeIn as XmlNode;
            XmlDocument doc = document as XmlDocument;
            // Nothing is written unless the document is an XmlDocument and the target node is an
            // XmlNode.
            if (docNode != null && doc != null)
            {
                // Builds ChartOptions with PenSelector, RuntimeContextMenu, DecimalPlaces and
                // Labels attributes, then BackGroundColor, FreezeUnFreeze, Refresh and Retrieval
                // children, the layout the XML Load reads.
                XmlNode node = docNode.AppendChild(doc.CreateElement(xmlElement_ChartOptions));
                XmlAttribute hCOAttr_PS = doc.CreateAttribute(xmlAttribute_PenSelector);
                hCOAttr_PS.Value = m_showSelector.ToString();
                node.Attributes.SetNamedItem(hCOAttr_PS);
                XmlNode n = node.AppendChild(doc.CreateElement(xmlElement_BackGroundColor));
                aaPenItem.SaveColorToXML(doc, n,TrendBackGroundColor);
                XmlAttribute hCOAttr_RCM = doc.CreateAttribute(xmlAttribute_RuntimeContextMenu);
                hCOAttr_RCM.Value = m_showContextMenu.ToString();
                node.Attributes.SetNamedItem(hCOAttr_RCM);
                XmlAttribute hCOAttr_DP = doc.CreateAttribute(xmlAttribute_DecimalPlaces);
                hCOAttr_DP.Value = this.m_PenPrecision.ToString();
                node.Attributes.SetNamedItem(hCOAttr_DP);
                XmlAttribute hCOAttr_Labels = doc.CreateAttribute(xmlAttribute_Labels);
                // Labels is written by name, for example "All", which the Load's Enum.TryParse
                // accepts.
                hCOAttr_Labels.Value = ((aaLabelsType)this.m_labelsDisplay).ToString();
                node.Attributes.SetNamedItem(hCOAttr_Labels);

                XmlNode Freezenode =  node.AppendChild(doc.CreateElement(xmlElement_FreezeUnfreeze));
                XmlAttribute hCOAttr_AFU = doc.CreateAttribute(xmlAttribute_AllowFreezeUnfreeze);
                hCOAttr_AFU.Value = this.m_allowFreeze.ToString();
                Freezenode.Attributes.SetNamedItem(hCOAttr_AFU);
                XmlAttribute hCOAttr_FD = doc.CreateAttribute(xmlAttribute_FreezeDuration);
                // Decimals are written with the current culture, the same culture the XML Load
                // uses to parse them.
                hCOAttr_FD.Value = this.m_freezeSecond.ToString();
                Freezenode.Attributes.SetNamedItem(hCOAttr_FD);

                XmlNode throttlenode = node.AppendChild(doc.CreateElement(xmlElement_Refresh));
                XmlAttribute hCOAttr_Interval = doc.CreateAttribute(xmlAttribute_RefreshInterval);
                hCOAttr_Interval.Value = m_freshSecond.ToString();
                throttlenode.Attributes.SetNamedItem(hCOAttr_Interval);
                XmlAttribute hCOAttr_RC = doc.CreateAttribute(xmlAttribute_RefreshChart);
                hCOAttr_RC.Value = this.m_enableRefreshChart.ToString();
                throttlenode.Attributes.SetNamedItem(hCOAttr_RC);
                XmlAttribute hCOAttr_RCInterval = doc.CreateAttribute(xmlAttribute_RefreshChartInterval);
                hCOAttr_RCInterval.Value = m_refreshChartInterval.ToString();
                throttlenode.Attributes.SetNamedItem(hCOAttr_RCInterval);                
                XmlNode RetrievalNode = node.AppendChild(doc.CreateElement(xmlElement_Retrieval));
                XmlAttribute retrievalmode = doc.CreateAttribute(xmlAttribute_RetrievalMode);
                // Retrieval mode is written as the enum name, matching the Enum.TryParse in Load.
                retrievalmode.Value = ((aaRetrievalMode)m_retrivalMode).ToString();
                RetrievalNode.Attributes.SetNamedItem(retrievalmode);

                XmlElement dur = doc.CreateElement(xmlElement_TrendDuration);
                // A range of 0 is the custom case: a CustomDuration element holding the duration
                // replaces the TrendDuration element. For example 300000 ms is written as "PT5M".
                if (this.m_rangeEnumeration == 0)
                {
                    dur = doc.CreateElement(xmlElement_CustomDuration);
                    TimeSpan cusDur = TimeSpan.FromMilliseconds(m_duration);
                    dur.InnerText = XmlConvert.ToString(cusDur);
                }
                else
                {
                    aaTimeRangeEnumeration timerange = m_rangeEnumeration;
                    // Named ranges are written by name, which Load turns back into the enum with
                    // Enum.Parse.
                    dur.InnerText = timerange.ToString(); 
                }
                RetrievalNode.AppendChild(dur);                
            }
        }
        #region IDisposable Members
        public void Dispose()
        {
            // Only drops the editor site reference; no other state is released.
            m_editorSite = null;
        }
        #endregion

    }
}
