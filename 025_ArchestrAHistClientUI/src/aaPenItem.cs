/*
 * Holds one pen of a trend editor: its display name, visibility, color and style, plus seven
 * compiled expressions for the tag name, the minimum and maximum limits, the description, the
 * units, and the historical source and tag. The expression-creator constructors build the seven
 * expressions through InitializeData; the parameterless constructor only allocates the lists and
 * is otherwise used by Clone. The string property setters compile their expression right away, and
 * several of them tell the editor site when their error state flips. In design mode, a changed tag
 * expression fills in the limits, description and units from its dot-separated name. The pen
 * round-trips through XML (Save/Load on XmlNode) and through a binary writer and reader, whose
 * field orders must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using System.Xml;
using System.Drawing;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ElleLix.HistClient.Util;
using System.Globalization;
using ElleLix.HistClient.Database;
using ElleLix.Diagnostics;

namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// Represents an item in the pen editor.
    /// </summary>
    public class aaPenItem : IDisposable
    {
        #region private members

        /// <summary>
        /// Element and attribute names shared by the XML Save and Load below; renaming any of them
        /// stops Load from finding that part of a document written with the old name.
        /// </summary>
        private const string xmlElement_Pen = "Pen";
        private const string xmlElement_Expression = "ExpressionOrReference";
        private const string xmlElement_PenName = "PenName";
        private const string xmlAttribute_Show = "Show";
        private const string xmlElement_PenDetails = "PenDetails";
        private const string xmlElement_Description = "Description";
        private const string xmlElement_TagUnits = "Units";
        private const string xmlElement_MinLimitExpression = "MinLimit";
        private const string xmlElement_MaxLimitExpression = "MaxLimit";
        private const string xmlElement_PenOptions = "PenOptions";
        private const string xmlElement_Color = "Color";
        private const string xmlElement_Historical = "Historical";
        private const string xmlElement_TagExpression = "Tag";
        private const string xmlElement_SourceExpression = "Source";
        /// <summary>
        /// Attribute names for the four color channels, written by SaveColorToXML and read by
        /// LoadColorFromXml.
        /// </summary>
        private const string xmlAttr_R = "R";
        private const string xmlAttr_G = "G";
        private const string xmlAttr_B = "B";
        private const string xmlAttr_A = "A";

        private bool m_isFirstTime = true;
        private bool m_bShow;

        /// <summary>
        /// Trend data records for this pen; created empty by the parameterless constructor, handed
        /// out through DataList and emptied by Dispose.
        /// </summary>
        private List<aaTrendDataRec> m_list;       

        /// <summary>
        /// Row lists created empty by the parameterless constructor and only exposed through
        /// properties here; Dispose does not clear them.
        /// </summary>
        private List<RTDataRow> m_RTDataRowList;     
     
        private List<RTDataRow> m_BackupList;

        private string m_penName;

        private IExpression m_tagNameExp;
        private bool m_tagNameIsExpression;
        private IExpression m_tagDesc;
        private IExpression m_units;
        private IExpression m_histTagExp;

        private Color m_penColor;
        private IExpression m_histSourceExp;
        private bool m_hasErrors;
        private ICustomConfigurationSite m_editorSite;

        private aaPenStyle m_penStyle;

        private IExpression m_minLimitExp;
        private IExpression m_maxLimitExp;
        private int m_rowNumber;

        private aaServerType m_histServerType;

        /// <summary>
        /// Nothing in this class assigns these handles; Dispose only writes them into its trace
        /// lines next to each expression it disposes.
        /// </summary>
        internal int iTagNameExpHandle;
        internal int iMinExpHandle;
        internal int iMaxExpHandle;
        internal int iUnitsHandle;
        internal int iDescHandle;
        internal int iHistSourceHandle;
        internal int iHistTagHandle;

        private string m_penID;

        /// <summary>
        /// Allocated with seven zeroed slots by the parameterless constructor.
        /// </summary>
        internal int[] userData;

        #endregion

        public List<RTDataRow> BackupList
        {
            get { return m_BackupList; }
            set { m_BackupList = value; }
        }

        public List<RTDataRow> RTDataRowList
        {
            get { return m_RTDataRowList; }
            set { m_RTDataRowList = value; }
        }

        public string PenID
        {
          get { return m_penID; }
          set { m_penID = value; }
        }

        private string m_UNCPath;
        public string UNCPath
        {
            get { return m_UNCPath; }
            set { m_UNCPath = value; }
        }

        /// <summary>
        /// Read by UpdateMinMax and UpdateDescription to decide whether the derived fields may be
        /// rewritten; the Expression setter resets it to false after a change.
        /// </summary>
        private bool m_browserPenExpression;
        private bool m_penValidated;

        #region Constructors
        /// <summary>
        ///paItem Constructor. Uses default values.
        /// </summary>
        public aaPenItem()
        {
            // Only the collections are created here; the seven expressions and the pen style stay
            // null, so the string setters, Save and Load need an instance built by the
            // expression-creator constructors or by Clone.
            this.userData = new int[7];
            m_list = new List<aaTrendDataRec>();           

            m_RTDataRowList = new List<RTDataRow>();
            m_BackupList = new List<RTDataRow>();
        }

        /// <summary>
        ///paItem Constructor. Uses values from aaPenItem.
        /// </summary> 
        public aaPenItem(IExpressionCreator expcreator, aaPenItem src)
            :this(expcreator, src, -1)
        {
        }

        /// <summary>
        ///paItem Constructor
        /// Uses values from aaPenItem.
        /// </summary> 
        /// <param name="expcreator">IExpressionCreator instance required.</param>
        /// <param name="src">Source pen item to copy.</param>
        /// <param name="rowNumber"> Row Number of this pen object</param>
        public aaPenItem(IExpressionCreator expcreator, aaPenItem src, int rowNumber)
            : this()
        {
            // Runs after this() has allocated the lists, so InitializeData can rely on them; a
            // null src gives a brand-new pen with defaults instead of a copy.
            this.InitializeData(expcreator, src, rowNumber);
        }
        #endregion Constructors

        #region public properties

        /// <summary>
        /// When set, the Expression, limit and PenName setters and Clear call ErrorStateChanged on
        /// it so the editor can refresh its error display.
        /// </summary>
        internal ICustomConfigurationSite EditorSite { set { m_editorSite = value; } }

        public bool IsFirstTime
        {
            get { return m_isFirstTime; }
            set { m_isFirstTime = value; }
        }

        public List<aaTrendDataRec> DataList
        {
            get { return m_list; }
            set { m_list = value; }
        }

        public IExpression TagNameExpression
        {
            get { return m_tagNameExp; }
            set { m_tagNameExp = value; }
        }

        public IExpression TagDescriptionEx
        {
            get { return m_tagDesc; }
            set { m_tagDesc = value; }
        }

        public IExpression TagUnitsEx
        {
            get { return m_units; }
            set { m_units = value; }
        }

        public IExpression MinLimitExpression
        {
            get { return m_minLimitExp; }
            set { m_minLimitExp = value; }
        }

        public IExpression MaxLimitExpression
        {
            get { return m_maxLimitExp; }
            set { m_maxLimitExp = value; }
        }

        public IExpression HistSourceExp
        {
            get { return m_histSourceExp; }
            set { m_histSourceExp = value; }
        }

        public IExpression HistTagExp
        {
            get { return m_histTagExp; }
            set { m_histTagExp = value; }
        }

        public string Expression
        {
            get
            {
                if (m_tagNameExp != null)
                    return m_tagNameExp.ExpressionString;
                else
                    return string.Empty;
            }
            // Requires m_tagNameExp to exist. Compiling with null data checks only the syntax of
            // the new text; Validate later compiles against real data.
            set
            {
                // The error flag is captured before the new text is assigned, so the site is
                // notified only when the error state actually changes.
                bool oldError = m_tagNameExp.HasError;

                bool expressionStringchanged = m_tagNameExp.ExpressionString != value;
                                
                m_tagNameExp.ExpressionString = value;
                
                m_tagNameExp.Compile(null);

                if (oldError != m_tagNameExp.HasError && m_editorSite != null)
                    m_editorSite.ErrorStateChanged();

                // Setting the same text again recompiles but leaves the limits, description and
                // browser flag as they are.
                if (expressionStringchanged)
                {
                    TagNameIsExpression = IsAnExpression(m_tagNameExp.ExpressionString);
                    // UpdateMinMax and UpdateDescription read ExpressionLastChangeIsBrowser, so
                    // the flag is cleared only after both have run; a caller that wants the
                    // derived fields set the flag to true before assigning Expression.
                    UpdateMinMax();
                    UpdateDescription();
                    ExpressionLastChangeIsBrowser = false;
                }
            }
        }

        public string MinimumLimitStr
        {
            get
            {
                if (m_minLimitExp != null)
                    return m_minLimitExp.ExpressionString;
                else
                    return string.Empty;
            }
            // Same pattern as Expression: recompile, then notify the site only if HasError
            // changed. It does not touch any other field.
            set
            {
                bool oldError = m_minLimitExp.HasError;
                m_minLimitExp.ExpressionString = value;
                m_minLimitExp.Compile(null);
                if (oldError != m_minLimitExp.HasError && m_editorSite != null)
                    m_editorSite.ErrorStateChanged();
            }
        }

        public string MaximumLimitStr
        {
            get
            {
                if (m_maxLimitExp != null)
                    return m_maxLimitExp.ExpressionString;
                else
                    return string.Empty;
            }
            set
            {
                bool oldError = m_maxLimitExp.HasError;
                m_maxLimitExp.ExpressionString = value;
                m_maxLimitExp.Compile(null);
                if (oldError != m_maxLimitExp.HasError && m_editorSite != null)
                    m_editorSite.ErrorStateChanged();
            }
        }

        public string HistSourceStr
        {
            get
            {
                if (m_histSourceExp != null)
                    return m_histSourceExp.ExpressionString;
                else
                    return string.Empty;
            }
            // Unlike the tag and limit setters, this one and HistTagStr, TagDescriptionStr and
            // TagUnitsStr never notify the editor site, even if compiling changes their error
            // state.
            set
            {
                m_histSourceExp.ExpressionString = value;
                m_histSourceExp.Compile(null);
            }
        }

        public string HistTagStr
        {
            get
            {
                if (m_histTagExp != null)
                    return m_histTagExp.ExpressionString;
                else
                    return string.Empty;
            }
            set
            {                
                m_histTagExp.ExpressionString = value;
                m_histTagExp.Compile(null);
            }
        }

        public bool Show
        {
            get { return m_bShow; }
            set { m_bShow = value; }
        }

        public string PenName
        {
            get { return m_penName; }
            // The name counts as an error while it is null or empty; the site is told only on the
            // switch, for example from "" to "Flow", not from "Flow" to "Flow2".
            set
            {
                bool oldError = String.IsNullOrEmpty(m_penName);                
                m_penName = value;                
                if (oldError != String.IsNullOrEmpty(m_penName) && m_editorSite != null)
                    m_editorSite.ErrorStateChanged();
            }
        }

        public string TagDescriptionStr
        {
            get
            {
                if (m_tagDesc != null)
                    return m_tagDesc.ExpressionString;
                else
                    return string.Empty;
            }
            set
            {
                m_tagDesc.ExpressionString = value;
                m_tagDesc.Compile(null);
            }
        }

        public string TagUnitsStr
        {
            get
            {
                if (m_units != null)
                    return m_units.ExpressionString;
                else
                    return string.Empty;
            }
            set
            {               
                m_units.ExpressionString = value;               
                m_units.Compile(null);
            }
        }


        public Color PenColor
        {
            get { return m_penColor; }
            set { m_penColor = value; }
        }


        /// <summary>
        /// Joins the error texts of the tag, minimum and maximum expressions with " \n" between
        /// them, so the result holds two separators even when all three are empty.
        /// </summary>
        public string Errors
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(m_tagNameExp.ErrorString);
                sb.Append(" \n");
                sb.Append(m_minLimitExp.ErrorString);
                sb.Append(" \n");
                sb.Append(m_maxLimitExp.ErrorString);

                return sb.ToString();
            }
        }

        internal aaPenStyle PenStyle
        {
            get { return m_penStyle; }
            set { m_penStyle = value; }
        }

        /// <summary>
        /// Set only by Validate and by the binary Load; it reflects empty tag or limit strings, not
        /// compile errors.
        /// </summary>
        internal bool HasErrors
        {
            get
            {
                return m_hasErrors;
            }
        }

        internal int RowNumber
        {
            get { return m_rowNumber; }
            set { m_rowNumber = value; }
        }

        internal aaServerType HistServerType
        {
            get { return m_histServerType; }
            set { m_histServerType = value; }
        }

        /// <summary>
        /// Gets/Sets TagNameIsExpression.
        /// </summary>
        internal bool TagNameIsExpression
        {
            get { return m_tagNameIsExpression; }
            set { m_tagNameIsExpression = value; }
        }

        internal bool PenValidated
        {
            get { return m_penValidated; }
            set { m_penValidated = value; }
        }

        // Flag to determine if expression object updates desc and limits/ranges
        internal bool ExpressionLastChangeIsBrowser
        {
            get { return m_browserPenExpression; }
            set { m_browserPenExpression = value; }
        }
        #endregion public properties

        #region private methods

        /// <summary>
        /// The argument is not read; the result comes from the compiled state of TagNameExpression,
        /// so it is only meaningful after that expression has been compiled, as the Expression
        /// setter does first.
        /// </summary>
        private bool IsAnExpression(string expressionString)
        {
            return TagNameExpression.IsExpression;
        }

        /// <summary>
        /// UpdateDescription
        /// </summary>
        private void UpdateDescription()
        {
            // Runs only in design mode and only when the last change came from the browser. A
            // dotted tag such as "Tank1.Level" gets the description "Tank1.Level.Description" and
            // the units "Tank1.Level.EngUnits"; without a dot, existing description and units are
            // kept.
            if (TrendClient.IsDesignMode)
            {
                // The description and units are only updated when the last assignment
                // to the expression object came from the browser
                if (ExpressionLastChangeIsBrowser)
                {
                    // Set Tag Description
                    if (this.Expression.Contains("."))
                    {
                        this.TagDescriptionStr = this.Expression + ".Description";
                        this.TagUnitsStr = this.Expression + ".EngUnits";
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.TagDescriptionStr))
                            this.TagDescriptionStr = string.Empty;

                        if (string.IsNullOrEmpty(this.TagUnitsStr))
                            this.TagUnitsStr = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only in design mode. Each limit assignment below goes through the limit setter, so
        /// it recompiles and may notify the editor site.
        /// </summary>
        private void UpdateMinMax()
        {
            if (TrendClient.IsDesignMode)
            {
                // For a constant or computed tag expression, a limit is reset to "0" or "100"
                // unless it is already a constant that compiles cleanly; for example, a minimum of
                // "5" is kept, but "Tank1.Level.TrendLo" becomes "0".
                if (TagNameExpression.IsExpression || TagNameExpression.IsConstant)
                {
                    if (!MinLimitExpression.IsConstant || MinLimitExpression.HasError)
                    {
                        MinimumLimitStr = "0";
                    }
                    if (!MaxLimitExpression.IsConstant || MaxLimitExpression.HasError)
                    {
                        MaximumLimitStr = "100";
                    }  
                }
                else
                {
                    // The limits/ranges are only updated when the last assignment
                    // to the expression object came from the browser
                    if (!TagNameExpression.HasError && ExpressionLastChangeIsBrowser)
                    {
                        // For a plain tag reference set from the browser, "Tank1.Level" gets the
                        // limits "Tank1.Level.TrendLo" and "Tank1.Level.TrendHi".
                        if (this.Expression.Contains("."))
                        {
                            this.MinimumLimitStr = this.Expression + ".TrendLo";
                            this.MaximumLimitStr = this.Expression + ".TrendHi";
                        }
                        else
                        {
                            // Without a dot, only empty limits are filled with the 0 and 100
                            // defaults; limits the user already typed stay.
                            if (string.IsNullOrEmpty(this.MinimumLimitStr))
                                this.MinimumLimitStr = "0";

                            if (string.IsNullOrEmpty(this.MaximumLimitStr))
                                this.MaximumLimitStr = "100";                        
                        }
                    }
                }
            }
        }

        /// <summary>
        ///Returns a copy of aaPenItem.
        /// </summary> 
        public aaPenItem Clone()
        {
            // Built with the parameterless constructor, so the clone gets fresh empty lists. It
            // receives cloned expressions and a cloned style, but no editor site, UNCPath,
            // handles, userData contents or validation flag. Requires every expression and the
            // style to be non-null.
            aaPenItem returnItem = new aaPenItem();
            returnItem.m_bShow = this.m_bShow;
            returnItem.m_penName = this.m_penName;
            returnItem.m_penID = this.m_penID;
            returnItem.m_tagNameExp = this.m_tagNameExp.Clone();
            returnItem.m_minLimitExp = this.m_minLimitExp.Clone();
            returnItem.m_maxLimitExp = this.m_maxLimitExp.Clone();
            returnItem.m_tagDesc = this.m_tagDesc.Clone();
            returnItem.m_units = this.m_units.Clone();
            returnItem.m_penColor = this.m_penColor;
            returnItem.m_histTagExp = this.m_histTagExp.Clone();
            returnItem.m_histSourceExp = this.m_histSourceExp.Clone();
            returnItem.m_histServerType = this.m_histServerType;
            returnItem.m_penStyle = (aaPenStyle) this.m_penStyle.Clone();
            returnItem.m_rowNumber = this.m_rowNumber;
            returnItem.m_tagNameIsExpression = this.m_tagNameIsExpression;

            // The clone allows empty text in description, units and both historical expressions,
            // whatever the source allowed.
            returnItem.m_tagDesc.AllowEmptyExpressionString = true;
            returnItem.m_units.AllowEmptyExpressionString = true;
            returnItem.m_histSourceExp.AllowEmptyExpressionString = true;
            returnItem.m_histTagExp.AllowEmptyExpressionString = true;           

            return returnItem;
        }

        /// <summary>
        /// The seven expressions are created before any property setter runs, because the setters
        /// and the Update methods they trigger dereference them.
        /// </summary>
        private void InitializeData(IExpressionCreator expcreator, aaPenItem src, int rowNumber)
        {
            this.m_tagNameExp = expcreator.CreateExpression();
            this.m_minLimitExp = expcreator.CreateExpression();
            this.m_maxLimitExp = expcreator.CreateExpression();
            this.m_tagDesc = expcreator.CreateExpression();
            this.m_units = expcreator.CreateExpression();
            this.m_histSourceExp = expcreator.CreateExpression();
            this.m_histTagExp = expcreator.CreateExpression();

            // Every expression starts out accepting constants and tag expressions; only the
            // new-pen branch below narrows six of them to tag references.
            this.m_tagNameExp.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_minLimitExp.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_maxLimitExp.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_tagDesc.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_units.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_histSourceExp.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
            this.m_histTagExp.ExpectedExpressionType = aaExpressionType.aaConstantExpression | aaExpressionType.aaTagExpression;
                      
            // Copy branch: values go through the property setters, so each copied string is
            // compiled again in this pen's own expressions.
            if (src != null)
            {
                Show = src.Show;
                PenName = src.PenName;
                // Expression is copied before the limits and description because its setter may
                // run UpdateMinMax and UpdateDescription; the later assignments then overwrite any
                // derived values with the source's own.
                Expression = src.Expression;
                TagDescriptionStr = src.TagDescriptionStr;
                PenColor = src.PenColor;
                HistTagStr = src.HistTagStr;
                HistSourceStr = src.HistSourceStr;                
                TagUnitsStr = src.TagUnitsStr;
                MinimumLimitStr = src.MinimumLimitStr;
                MaximumLimitStr = src.MaximumLimitStr;                
                // This default is overwritten at once by the next line, so the pen ends up holding
                // its own copy of the source's style object.
                PenStyle = new aaPenStyle(0, 0, 0, 0, 3, 2);
                PenStyle = (src.PenStyle != null) ? (aaPenStyle)src.PenStyle.Clone() : null;
                HistServerType = src.HistServerType;
            }
            else
            {
                Show = true;
                PenName = string.Empty;
                Expression = string.Empty;
                TagDescriptionStr = string.Empty;
                HistSourceStr = string.Empty;
                // Row 1 always gets blue; any other row, including the -1 used by the two-argument
                // constructor, gets a random color.
                if (rowNumber == 1)
                {
                    PenColor = Color.Blue;
                }
                else
                {
                     PenColor = GetRandomColor();
                }
                
                 // TrendClient.ID is a shared counter incremented for each new pen, so that the
                 // IDs differ even when color and millisecond match.
                 TrendClient.ID++;

                 // The ID joins the color name, the current millisecond and the counter; for
                 // example, blue at millisecond 347 with counter 5 gives "Blue3475". Unnamed
                 // colors have a hexadecimal ARGB name.
                 m_penID = PenColor.Name + ElleLix.Common.Util.DateUtil.GetLocalCurrentTime().Millisecond.ToString() + TrendClient.ID.ToString();
                
                HistTagStr = string.Empty;
                TagUnitsStr = string.Empty;
                MinimumLimitStr = "0";
                MaximumLimitStr = "100";
                PenStyle = new aaPenStyle(1, 0, 0, 0, 3, 2);
                HistServerType = aaServerType.aaServerCurrent;

                // The types are narrowed only after the defaults were assigned, so the "0" and
                // "100" constants above compiled under the wider type. The binary Load relies on
                // this narrowing to decide whether to upper-case the historical source.
                this.TagDescriptionEx.ExpectedExpressionType = aaExpressionType.aaTagReference;
                this.TagUnitsEx.ExpectedExpressionType = aaExpressionType.aaTagReference;
                this.MinLimitExpression.ExpectedExpressionType = aaExpressionType.aaTagReference;
                this.MaxLimitExpression.ExpectedExpressionType = aaExpressionType.aaTagReference;
                this.HistSourceExp.ExpectedExpressionType = aaExpressionType.aaTagReference;
                this.HistTagExp.ExpectedExpressionType = aaExpressionType.aaTagReference;

                // Empty text is allowed for description, units and both historical expressions but
                // not for the tag name or limits, which Validate treats as errors when empty.
                this.TagDescriptionEx.AllowEmptyExpressionString = true;
                this.TagUnitsEx.AllowEmptyExpressionString = true;
                this.HistSourceExp.AllowEmptyExpressionString = true;
                this.HistTagExp.AllowEmptyExpressionString = true;
            }

            // Stored last and written to the field directly, in both branches.
            m_rowNumber = rowNumber;
        }

        /// <summary>
        /// Resets the pen to the same defaults as a new pen, except that the color is always blue
        /// and the pen ID, row number and expected expression types are left unchanged.
        /// </summary>
        internal void Clear()
        {
            Show = true;
            PenName = string.Empty;
            Expression = string.Empty;
            TagDescriptionStr = string.Empty;
            TagUnitsStr = string.Empty;
            PenColor = Color.Blue;
            HistTagStr = string.Empty;
            HistSourceStr = string.Empty;
            TagUnitsStr = string.Empty;
            MinimumLimitStr = "0";
            MaximumLimitStr = "100";
            PenStyle = new aaPenStyle(1, 0, 0, 0, 3, 2);
            HistServerType = aaServerType.aaServerCurrent;

            // Set after the Expression setter, which may have recomputed this flag, so a cleared
            // pen never counts as a computed expression.
            m_tagNameIsExpression = false;

            // Notifies the site unconditionally, because several setters above do not notify and
            // the editor must re-read the whole error state.
            if (m_editorSite != null)
                m_editorSite.ErrorStateChanged();
        }

        /// <summary>
        /// Recompiles the tag, limit, description and units expressions against the given data; the
        /// two historical expressions are not recompiled here.
        /// </summary>
        internal void Validate(ICompiledData compileData)
        {
            m_tagNameExp.Compile(compileData);
            m_minLimitExp.Compile(compileData);
            m_maxLimitExp.Compile(compileData);
            m_tagDesc.Compile(compileData);
            m_units.Compile(compileData);
            // HasErrors covers only empty tag or limit text. For example, tag "X" with limits ""
            // and "100" is an error, while a tag that fails to compile is not.
            m_hasErrors = false;
            m_hasErrors |= String.IsNullOrEmpty(this.Expression);
            m_hasErrors |= String.IsNullOrEmpty(this.MinimumLimitStr);
            m_hasErrors |= String.IsNullOrEmpty(this.MaximumLimitStr);

            PenValidated = true;
        }

        #endregion private methods

        #region Xml Save/Load

        /// <summary>
        /// Saves the pen item in Xml format.
        /// </summary>
        /// <param name="document">An IXPathNavigable object that is the target document for the save operation.</param>
        /// <param name="node">Parent node to which the Pen data will be appended.</param>
        public void Save(IXPathNavigable document, IXPathNavigable node)
        {
            // Silently writes nothing unless both arguments are XmlDocument/XmlNode instances. A
            // new Pen element is appended under the given parent, so each call adds one more pen.
            XmlNode parentNode = node as XmlNode;
            XmlDocument doc = document as XmlDocument;

            if ( parentNode != null && doc != null )
            {
                // Child elements are appended in the order PenName, ExpressionOrReference,
                // PenDetails, PenOptions, Historical; Load finds them by name, so it does not
                // depend on this order.
                XmlNode penNode = parentNode.AppendChild(doc.CreateElement(xmlElement_Pen));

                XmlNode nameNode = penNode.AppendChild(doc.CreateElement(xmlElement_PenName));
                nameNode.InnerText = m_penName;

                XmlNode expNode = penNode.AppendChild(doc.CreateElement(xmlElement_Expression));
                m_tagNameExp.Save(doc, expNode);

                // Show is written as "True" or "False", which Boolean.TryParse in Load reads back.
                XmlAttribute showAttribute = doc.CreateAttribute(xmlAttribute_Show);
                showAttribute.Value = m_bShow.ToString();
                penNode.Attributes.SetNamedItem(showAttribute);

                XmlNode penDetails = penNode.AppendChild(doc.CreateElement(xmlElement_PenDetails));

                XmlNode descNode = penDetails.AppendChild(doc.CreateElement(xmlElement_Description));
                m_tagDesc.Save(doc, descNode);

                XmlNode unitsNode = penDetails.AppendChild(doc.CreateElement(xmlElement_TagUnits));
                m_units.Save(doc, unitsNode);

                XmlNode minNodeExp = penDetails.AppendChild(doc.CreateElement(xmlElement_MinLimitExpression));
                m_minLimitExp.Save(doc, minNodeExp);

                XmlNode maxNodeExp = penDetails.AppendChild(doc.CreateElement(xmlElement_MaxLimitExpression));
                m_maxLimitExp.Save(doc, maxNodeExp);

                XmlNode options = penNode.AppendChild(doc.CreateElement(xmlElement_PenOptions));

                XmlNode colorNode = options.AppendChild(doc.CreateElement(xmlElement_Color));
                SaveColorToXML(doc, colorNode, m_penColor);

                // The style writes its own content into the PenOptions element next to the Color
                // element; m_penStyle must not be null.
                m_penStyle.Save(doc, options);

                XmlNode historicalNode = penNode.AppendChild(doc.CreateElement(xmlElement_Historical));

                XmlNode historicalSourceNode = historicalNode.AppendChild(doc.CreateElement(xmlElement_SourceExpression));
                m_histSourceExp.Save(doc, historicalSourceNode);

                XmlNode historicalTagNode = historicalNode.AppendChild(doc.CreateElement(xmlElement_TagExpression));
                m_histTagExp.Save(doc, historicalTagNode);        
                
            }
        }

        /// <summary>
        /// Save a color to an XML document.
        /// </summary>
        /// <param name="doc">XML Document to save to</param>
        /// <param name="node">parent XML node for the color information</param>
        /// <param name="color">The color to be saved</param>
        public static void SaveColorToXML(IXPathNavigable document, IXPathNavigable node, Color color)
        {
            // Writes each channel as a decimal number in an attribute on the given node; it does
            // nothing unless the arguments are XmlDocument/XmlNode instances.
            XmlDocument doc = document as XmlDocument;
            XmlNode nodeTrgt = node as XmlNode;
            if ( doc != null && nodeTrgt != null )
            {
                XmlAttribute attr = doc.CreateAttribute(xmlAttr_R);
                attr.Value = ( color.R ).ToString(CultureInfo.CurrentCulture);
                nodeTrgt.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(xmlAttr_G);
                attr.Value = ( color.G ).ToString(CultureInfo.CurrentCulture);
                nodeTrgt.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(xmlAttr_B);
                attr.Value = ( color.B ).ToString(CultureInfo.CurrentCulture);
                nodeTrgt.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(xmlAttr_A);
                attr.Value = ( color.A ).ToString(CultureInfo.CurrentCulture);
                nodeTrgt.Attributes.SetNamedItem(attr);
            }
        }

        /// <summary>
        /// Load a color from an XML Document.
        /// </summary>
        /// <param name="nodeColor"></param>
        /// <returns></returns>
        public static Color LoadColorFromXml(XmlNode nodeColor)
        {
            // A missing color node gives black rather than an exception.
            if ( nodeColor == null )
            {
                return Color.Black;
            }
            else
            {
                // Each missing channel attribute stays 0, so a node without an A attribute loads
                // as a fully transparent color.
                byte red = 0;
                byte green = 0;
                byte blue = 0;
                byte alpha = 0;

                XmlNode attribute = null ;

                attribute = nodeColor.Attributes.GetNamedItem(xmlAttr_R);
                if ( attribute != null )
                {
                    red = (byte)int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }

                attribute = nodeColor.Attributes.GetNamedItem(xmlAttr_G);
                if ( attribute != null )
                {
                    green = (byte) int.Parse(attribute.Value,CultureInfo.InvariantCulture);
                }

                attribute = nodeColor.Attributes.GetNamedItem(xmlAttr_B);
                if ( attribute != null )
                {
                    blue = (byte) int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                }

                attribute = nodeColor.Attributes.GetNamedItem(xmlAttr_A);
                if ( attribute != null )
                {
                    alpha = (byte)int.Parse(attribute.Value,CultureInfo.InvariantCulture);
                }
                
                // int.Parse throws for text that is not an integer, so a malformed channel value
                // aborts the pen's Load.
                return Color.FromArgb(alpha, red, green, blue);
            }
        }

        /// <summary>
        /// Populates the pen item with Xml data.
        /// </summary>
        /// <param name="nodeData">Root node from which to populate data.</param>
        public void Load(IXPathNavigable nodeData)
        {
            // Expects the Pen element itself, the one Save appends, not its parent. Values are
            // written to the fields directly, so nothing is recompiled, the site is not notified
            // and UpdateMinMax does not run; a missing element leaves the current value as it is.
            XmlNode rootNode = nodeData as XmlNode;
            if (rootNode != null) {
                XmlNode nodeName = rootNode.SelectSingleNode(xmlElement_PenName);
                XmlNode expNode;

                if ( nodeName != null )
                {
                    m_penName = nodeName.InnerText;
                }

                XmlNode showAttribute = rootNode.Attributes.GetNamedItem(xmlAttribute_Show);

                // A missing Show attribute, or one that does not parse as a boolean, hides the
                // pen.
                if ( (showAttribute != null && (!Boolean.TryParse(showAttribute.Value, out m_bShow))) || showAttribute == null )
                {
                    m_bShow = false;
                }

                expNode = rootNode.SelectSingleNode(xmlElement_Expression);
                if ( expNode != null )
                {
                    // Each expression loads its own content from the element Save created for it.
                    m_tagNameExp.Load(expNode);
                }

                XmlNode penDetails = rootNode.SelectSingleNode(xmlElement_PenDetails);
                if ( penDetails != null )
                {
                    XmlNode descExpNode = penDetails.SelectSingleNode(xmlElement_Description);
                    if ( descExpNode != null )
                    {
                        m_tagDesc.Load(descExpNode);
                    }

                    XmlNode unitExpNode = penDetails.SelectSingleNode(xmlElement_TagUnits);
                    if ( unitExpNode != null )
                    {
                        m_units.Load(unitExpNode);
                    }

                    XmlNode minExpNode = penDetails.SelectSingleNode(xmlElement_MinLimitExpression);
                    if ( minExpNode != null )
                    {
                        m_minLimitExp.Load(minExpNode);
                    }

                    XmlNode maxExpNode = penDetails.SelectSingleNode(xmlElement_MaxLimitExpression);
                    if ( maxExpNode != null )
                    {
                        m_maxLimitExp.Load(maxExpNode);
                    }
                }

                XmlNode options = rootNode.SelectSingleNode(xmlElement_PenOptions);
                if ( options != null )
                {
                    XmlNode colorNode = options.SelectSingleNode(xmlElement_Color);
                    if ( colorNode != null )
                    {
                        // A PenOptions element without a Color child keeps the current color
                        // instead of falling back to black.
                        m_penColor = LoadColorFromXml(colorNode);
                    }

                    // Requires m_penStyle to exist, which holds for pens built through
                    // InitializeData or Clone.
                    m_penStyle.Load(options);
                }

                XmlNode historicalNode = rootNode.SelectSingleNode(xmlElement_Historical);
                if ( historicalNode != null )
                {
                    XmlNode histSourceNode = historicalNode.SelectSingleNode(xmlElement_SourceExpression);
                    if ( histSourceNode != null )
                    {
                        m_histSourceExp.Load(histSourceNode);
                    }

                    XmlNode histTagNode = historicalNode.SelectSingleNode(xmlElement_TagExpression);
                    if ( histTagNode != null )
                    {
                        m_histTagExp.Load(histTagNode);
                    }
                }               
            }
        }

        #endregion 

        /// <summary>
        /// Saves the pen item in Binary format.
        /// </summary>
        /// <param name="writer">The binary writer the pen data is written to.</param>
        public void Save(IBinaryWriter writer)
        {
            // The write order here is the read order in Load(IBinaryReader); inserting, removing
            // or moving a field breaks reading both new and existing data.
            m_tagNameExp.Save(writer);

            writer.Write(m_bShow);

            // A null name is written as an empty string, so it reads back as "" rather than null.
            writer.Write((m_penName != null) ? m_penName : string.Empty);

            m_tagDesc.Save(writer);

            m_units.Save(writer);

            // The color is written as one 32-bit ARGB value, alpha included.
            writer.Write(Convert.ToInt32(m_penColor.ToArgb(), provider));

            m_histTagExp.Save(writer);

            m_histSourceExp.Save(writer);

            // Server types map to the fixed codes 0 to 3; any other value is written as 1, the
            // current server.
            int aa_ServerType = 1;  // by default we would be using the current server type. - mainly for backward compatibility
            switch (m_histServerType)
            {
                case aaServerType.aaServerNone:
                    aa_ServerType = 0;
                    break;
                case aaServerType.aaServerCurrent:
                    aa_ServerType = 1;
                    break;
                case aaServerType.aaServerHistorian:
                    aa_ServerType = 2;
                    break;
                case aaServerType.aaServerAnalogHigh:
                    aa_ServerType = 3;
                    break;
                default:
                    aa_ServerType = 1;
                    break;
            }
            
            writer.Write(aa_ServerType);

            m_minLimitExp.Save(writer);
            m_maxLimitExp.Save(writer);            

            writer.Write(m_penStyle.Width);
            writer.Write(m_penStyle.Style);
            writer.Write(m_penStyle.Decimal);
            writer.Write(m_penStyle.Format);
            writer.Write(m_penStyle.Type);
            writer.Write(m_penStyle.RetrievalMode);

            // The two flags written last must stay last, because the reader takes them in this
            // exact position.
            writer.Write(m_hasErrors);

            writer.Write(m_tagNameIsExpression);
        }

        public void Load(IBinaryReader reader)
        {
            // Reads the fields in the same order Save(IBinaryWriter) writes them. The expressions
            // and the style must already exist, and nothing is recompiled and the site is not
            // notified.
            m_tagNameExp.Load(reader);
            m_bShow = reader.ReadBoolean();
            m_penName = reader.ReadString();
            m_tagDesc.Load(reader);
            m_units.Load(reader);
            // FromArgb on the single int restores all four channels written by Save.
            m_penColor = Color.FromArgb(reader.ReadInt32());
            m_histTagExp.Load(reader);
            m_histSourceExp.Load(reader);
            
            // Only a historical source restricted to tag references, as set up for new pens, is
            // upper-cased after reading, for example "hist01" becomes "HIST01".
            if (m_histSourceExp.ExpectedExpressionType == aaExpressionType.aaTagReference &&
                !string.IsNullOrEmpty(m_histSourceExp.ExpressionString))
            {
                m_histSourceExp.ExpressionString = m_histSourceExp.ExpressionString.ToUpperInvariant();
            }

            // Codes 0 to 3 map back to the server types Save used; any other code falls back to
            // the current server.
            int aa_ServerType = reader.ReadInt32();

            switch (aa_ServerType)
            {
                case 0:
                    m_histServerType = aaServerType.aaServerNone;
                    break;
                case 1:
                    m_histServerType = aaServerType.aaServerCurrent;
                    break;
                case 2:
                    m_histServerType = aaServerType.aaServerHistorian;
                    break;
                case 3:
                    m_histServerType = aaServerType.aaServerAnalogHigh;
                    break;
                default:
                    m_histServerType = aaServerType.aaServerCurrent;
                    break;
            }

            m_minLimitExp.Load(reader);
            m_maxLimitExp.Load(reader);

            // The six style values are read in the order Width, Style, Decimal, Format, Type,
            // RetrievalMode, as written.
            m_penStyle.Width = reader.ReadInt32();
            m_penStyle.Style = reader.ReadInt32();
            m_penStyle.Decimal = reader.ReadInt32();
            m_penStyle.Format = reader.ReadInt32();
            m_penStyle.Type = reader.ReadInt32();
            m_penStyle.RetrievalMode = reader.ReadInt32();

            m_hasErrors = reader.ReadBoolean();
            m_tagNameIsExpression = reader.ReadBoolean();
        }

        /// <summary>
        /// Used by InitializeData for every new pen except row 1.
        /// </summary>
        public Color GetRandomColor()
        {
            // The upper bound of Random.Next is exclusive, so each channel lies in 0 to 254; the
            // three-argument FromArgb makes the color fully opaque.
            Color color = Color.FromArgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));

            return color;
        }

        /// <summary>
        /// Each pen has its own provider and random generator; the provider is passed when the
        /// color int is converted in the binary Save.
        /// </summary>
        IFormatProvider provider = new CultureInfo(CultureInfo.InvariantCulture.ToString());
        Random rnd = new Random();
        /// <summary>
        /// After Dispose, the expressions, style and name are null, so the string setters, Clone,
        /// Save and Load would dereference null; only the data list is cleared, and the row lists
        /// are kept.
        /// </summary>
        public void Dispose()
        {
            m_penName = null;

            if (m_tagNameExp != null)
            {
                this.m_tagNameExp.Dispose();
                // Each expression's text and its handle are written to the trace after the call to
                // Dispose.
                Logger.LogTrace("disposing : " + this.m_tagNameExp.ExpressionString + " handle : " + iTagNameExpHandle);
            }

            if (m_minLimitExp != null)
            {
                m_minLimitExp.Dispose();
                Logger.LogTrace("disposing : " + this.m_minLimitExp.ExpressionString + " handle : " + iMinExpHandle);
            }

            if (m_maxLimitExp != null)
            {
                this.m_maxLimitExp.Dispose();
                Logger.LogTrace("disposing : " + this.m_maxLimitExp.ExpressionString + " handle : " + iMaxExpHandle);
            }

            if (m_tagDesc != null)
            {
                this.m_tagDesc.Dispose();
                Logger.LogTrace("disposing : " + this.m_tagDesc.ExpressionString + " handle : " + iDescHandle);
            }

            if (m_units != null)
            {
                this.m_units.Dispose();
                Logger.LogTrace("disposing : " + this.m_units.ExpressionString + " handle : " + iUnitsHandle);
            }

            if (m_histSourceExp != null)
            {
                this.m_histSourceExp.Dispose();
                Logger.LogTrace("disposing : " + this.m_histSourceExp.ExpressionString + " handle : " + iHistSourceHandle);
            }

            if (m_histTagExp != null)
            {
                this.m_histTagExp.Dispose();
                Logger.LogTrace("disposing : " + this.m_histTagExp.ExpressionString + " handle : " + iHistTagHandle);
            }

            // The fields are nulled only after every expression has been disposed and logged,
            // since the trace lines read each expression's text.
            this.m_tagNameExp = null;
            this.m_minLimitExp = null;
            this.m_maxLimitExp = null;
            this.m_tagDesc = null;
            this.m_units = null; 
            this.m_histSourceExp = null;
            this.m_histTagExp = null;               
            this.m_editorSite = null;            
            this.m_penColor = Color.Empty;
            this.m_penStyle = null;
            // m_list was allocated by the constructor, so clearing it here cannot meet a null
            // list.
            this.m_list.Clear();
        }

    }
}
