/*
 * Bundles the grid's settings into snapshot objects for undo/redo and keeps the "CurrentValue" and
 * "Quality" cells fed from live tag subscriptions. The snapshot properties for runtime behavior,
 * alarm mode, time format and zone, columns and query filters follow one pattern. Each getter
 * refreshes a cached entity from the live properties. Each setter first hands a clone of the
 * current snapshot to the undo service, then applies the incoming values. The expression part
 * keeps a list of ExpressionData entries, where the list index is the userData passed to the
 * subscription service. BindExpression fills visible rows from existing entries or creates new
 * subscriptions through BuildExpression, and OnExpressionDataChange reacts to operator login and
 * reference updates by that same index. The rest converts the default filter from alarm-group
 * definitions and exposes the REST flags and the alarm provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;


using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Entity;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.Entity.Filter;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Shared.Util;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using ArchestrA.Visualization.GraphicLibraryPublic;

using System.Net;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Class AlarmClient. The class which displays the alarm grid
    /// </summary>
    public partial class AlarmClient : UserControl,
                                       INotifyPropertyChanged,
                                       IWellKnownClientControl,
                                       IRuntimeEvents,
                                       IExpressionDataChangeCallback,
                                       IUndoRedo
    {


        #region Property

        /// <summary>
        /// Gets or sets the runtime behavior property.
        /// </summary>
        /// <value>The runtime behavior property.</value>
        internal RuntimeBehaviorProperty RuntimeBehaviorProperty
        {
            // Every read rewrites the fields of one cached instance from the live properties and
            // returns that same instance, so an object a caller obtained earlier changes when the
            // property is read again.
            get
            {
                if (null == m_RuntimeBehaviorProperty)
                    m_RuntimeBehaviorProperty = new RuntimeBehaviorProperty();
                m_RuntimeBehaviorProperty.AllowColumnResize = AllowColumnResize;
                m_RuntimeBehaviorProperty.AutoResumeDuration = AutoResumeDuration;
                m_RuntimeBehaviorProperty.AutoScroll = AutoScroll;
                m_RuntimeBehaviorProperty.CustomMessage.CustomMessage = NoRecordsMessage.Message;
                m_RuntimeBehaviorProperty.HideErrors = HideErrors;
                m_RuntimeBehaviorProperty.QueryStartup = QueryStartup;
                m_RuntimeBehaviorProperty.RetainHidden = RetainHidden;
                m_RuntimeBehaviorProperty.RowSelection = RowSelection;
                m_RuntimeBehaviorProperty.ShowContextMenu = ShowContextMenu;
                m_RuntimeBehaviorProperty.ShowGrid = ShowGrid;
                m_RuntimeBehaviorProperty.ShowHeading = ShowHeading;
                m_RuntimeBehaviorProperty.ShowMessage = NoRecordsMessage.Enabled;
                m_RuntimeBehaviorProperty.ShowStatusBar = ShowStatusBar;
                m_RuntimeBehaviorProperty.ContextMenu = ContextMenu;
                m_RuntimeBehaviorProperty.RequiresShelveSignature = RequiresShelveSignature;
                m_RuntimeBehaviorProperty.RequiresACKSignature = AckSignature.Required;
                m_RuntimeBehaviorProperty.FromPriority = AckSignature.MinPriority;
                m_RuntimeBehaviorProperty.ToPriority = AckSignature.MaxPriority;
                // Only the snapshot is corrected here; AckSignature keeps its inverted range. For
                // example, MinPriority 500 and MaxPriority 100 come back as FromPriority 1 and
                // ToPriority 999.
                if (m_RuntimeBehaviorProperty.FromPriority > m_RuntimeBehaviorProperty.ToPriority)
                {
                    m_RuntimeBehaviorProperty.FromPriority = 1;
                    m_RuntimeBehaviorProperty.ToPriority = 999;
                }
                
                
                return m_RuntimeBehaviorProperty;
            }
            // The undo entry is recorded before any assignment because its clone comes from the
            // getter, which reads the live values; recording afterwards would capture the new
            // state and make undo a no-op.
            set
            {
                if (this.m_UndoService != null)
                {
                    this.m_UndoService.AddUndoRedo(XMLRuntimeBehavior,
                                                       this.RuntimeBehaviorProperty.Clone(),
                                                       FENTEVEX_Description.RuntimeBehavior_Undo_Descrition, this);
                }
                AllowColumnResize = value.AllowColumnResize;
                AutoResumeDuration = value.AutoResumeDuration;
                AutoScroll = value.AutoScroll;
                NoRecordsMessage.Message = value.CustomMessage.CustomMessage;
                HideErrors = value.HideErrors;
                QueryStartup = value.QueryStartup;
                RetainHidden = value.RetainHidden;
                RowSelection = value.RowSelection;
                ShowContextMenu = value.ShowContextMenu;
                ShowGrid = value.ShowGrid;
                ShowHeading = value.ShowHeading;
                NoRecordsMessage.Enabled = value.ShowMessage;
                ShowStatusBar = value.ShowStatusBar;
                ContextMenu = value.ContextMenu;
                RequiresShelveSignature = value.RequiresShelveSignature;
                AckSignature.Required = value.RequiresACKSignature;
                AckSignature.MinPriority = value.FromPriority;
                AckSignature.MaxPriority = value.ToPriority;
                // The same inverted-range rule as in the getter is applied to the live
                // AckSignature, so a pasted or undone snapshot with min above max becomes 1 to
                // 999.
                if (AckSignature.MinPriority > AckSignature.MaxPriority)
                {
                    AckSignature.MinPriority = 1;
                    AckSignature.MaxPriority = 999;
                }

                // The incoming object becomes the cache, and the next getter call overwrites its
                // fields from the live properties.
                m_RuntimeBehaviorProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm mode= dynamic/query.
        /// </summary>
        /// <value>The alarm mode property.</value>
        internal ArchestrA.AlarmGrid.UI.UnredoEntity.AlarmModeEntity AlarmModeEntity
        {
            // Same read-refresh pattern as RuntimeBehaviorProperty; the entity is constructed with
            // a reference to this control and then reused.
            get
            {
                if (null == m_alarmModeEntity)
                    m_alarmModeEntity = new ArchestrA.AlarmGrid.UI.UnredoEntity.AlarmModeEntity(this);
                m_alarmModeEntity.ClientMode = ClientMode;
                m_alarmModeEntity.AckComment = AckComment;
                m_alarmModeEntity.AlarmQuery = AlarmQuery_Internal;
                m_alarmModeEntity.Database = Database;
                m_alarmModeEntity.Domain = Domain;
                m_alarmModeEntity.MaxDatabaseRecords = MaxDatabaseRecords;
                m_alarmModeEntity.TimeRangePicker = TimeSelector;
                m_alarmModeEntity.UpdateToCurrentTime = UpdateToCurrentTime;
                return m_alarmModeEntity;
            }
            set
            {
                if (this.m_UndoService != null)
                {
                    this.m_UndoService.AddUndoRedo(XMLAlarmMode,
                                                       this.AlarmModeEntity.Clone(),
                                                       FENTEVEX_Description.AlarmModeControl_Description, this);
                }
                ClientMode = value.ClientMode;
                AckComment = value.AckComment;
                // For client modes whose value is below Query, the query goes through the
                // AlarmQuery property, and only when it differs. In Query mode or above, only the
                // backing field is written, so the AlarmQuery setter's work is not run.
                if (ClientMode < (int)ArchestrA.AlarmGrid.Common.Constants.ClientMode.Query)
                {
                    if (AlarmQuery != value.AlarmQuery)
                        AlarmQuery = value.AlarmQuery;
                }
                else
                    m_AlarmQuery = value.AlarmQuery;
                Database = value.Database;
                Domain = value.Domain;
                MaxDatabaseRecords = value.MaxDatabaseRecords;
                TimeSelector = value.TimeRangePicker;
                UpdateToCurrentTime = value.UpdateToCurrentTime;

                // Invalidate only queues a repaint of the control; it does not requery.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the time format property.
        /// </summary>
        /// <value>The time format property.</value>
        internal ArchestrA.AlarmGrid.UI.UnredoEntity.TimeFormatAndZoneEntity TimeFormatAndZoneEntity
        {
            get
            {
                if (null == m_timeFormatAndZoneEntity)
                    m_timeFormatAndZoneEntity = new ArchestrA.AlarmGrid.UI.UnredoEntity.TimeFormatAndZoneEntity();
                // The zone comes from the m_TimeZone field of TimeZone, and the format from
                // Time.Format.
                m_timeFormatAndZoneEntity.TimeZone = TimeZone.m_TimeZone;
                m_timeFormatAndZoneEntity.TimeFormat = Time.Format; 
                m_timeFormatAndZoneEntity.TimeFormatType = m_TimeFormatType;
                return m_timeFormatAndZoneEntity;
            }
            set
            {
                if (this.m_UndoService != null)
                {
                    this.m_UndoService.AddUndoRedo("TimeFormatAndZone",
                                                       this.TimeFormatAndZoneEntity.Clone(),
                                                       FENTEVEX_Description.TimeFormatAndZoneControl_Description, this);
                }
                // The zone is applied through SetTimeZone, while the two format values are written
                // straight to their fields.
                SetTimeZone(value.TimeZone);
                m_TimeFormatType = value.TimeFormatType; 
                m_TimeFormat_Format = value.TimeFormat;
            }
        }

        /// <summary>
        /// Gets or sets the colums property.
        /// </summary>
        /// <value>The colums property.</value>
        internal ArchestrA.AlarmGrid.UI.UnredoEntity.ColumnsDetailEntity ColumnsDetailEntity
        {
            get
            {
                if (null == m_columnsDetailEntity)
                    m_columnsDetailEntity = new ArchestrA.AlarmGrid.UI.UnredoEntity.ColumnsDetailEntity();
                // The column list is fetched from ColumnsManager on every read, so the snapshot
                // reflects the current layout rather than the cached one.
                m_columnsDetailEntity.ColumnList = ColumnsManager.GetColumnList();
                m_columnsDetailEntity.SortColumn = SortColumn_Internal;
                m_columnsDetailEntity.SortOrder = SortOrder;
                return m_columnsDetailEntity;
            }
            set
            {
                if (this.m_UndoService != null)
                {
                    // The trace reads the column at index 2 and is written only when the list has
                    // at least three columns, here and after the assignment.
                    if (ColumnsDetailEntity.ColumnList.Count > 2)
                        MessageUtil.LogTraceMessage("Column Add UndoRedo, before:" + ColumnsDetailEntity.ColumnList[2].ColumnName + ColumnsDetailEntity.ColumnList[2].Width.ToString());
                    // The clone is taken from the getter before the new list is pushed to
                    // ColumnsManager, so undo restores the previous columns and sort.
                    this.m_UndoService.AddUndoRedo("ColumnsDetail",
                                                       this.ColumnsDetailEntity.Clone(),
                                                       FENTEVEX_Description.ColumnsDetail_Undo_Descrition, this);
                }
                // Columns are applied before the sort column and order, in the same order the
                // getter gathers them.
                ColumnsManager.AddColumnListToContext(value.ColumnList);
                SortColumn_Internal = value.SortColumn;
                SortOrder = value.SortOrder;
                if (value.ColumnList.Count > 2)
                    MessageUtil.LogTraceMessage("Column Add UndoRedo, after:" + value.ColumnList[2].ColumnName + value.ColumnList[2].Width.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the query filter property.
        /// </summary>
        /// <value>The column property.</value>
        internal FilterProperty QueryFiltersEntity
        {
            get
            {
                // Returns the live filter object itself, not a copy, so changes a caller makes to
                // it bypass the undo recording in the setter.
                return QueryFilters;
            }
            set
            {
                // A null value resets the filters to a fresh default through InitQueryFilter and
                // records no undo step.
                if (value == null)
                {
                    InitQueryFilter();
                    MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " Save null Favorite Filters");
                    
                }
                else
                {
                    if (this.m_UndoService != null)
                    {
                        MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " this.m_UndoService.AddUndoRedo(ConstValues.PROPERTY_NAME_QUERYFILTERS");
                        MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " Before Save Favorite Filters Count=" + m_QueryFilters.FavoriteFilters.Count);
                        // A failure while recording undo is logged and swallowed, so the new
                        // filters are still assigned below.
                        try
                        {
                            this.m_UndoService.AddUndoRedo(XMLQueryFilter,
                                                           this.m_QueryFilters.Clone(),
                                                           FENTEVEX_Description.QueryFilter_Undo_Descrition, this);
                        }
                        catch (Exception ex)
                        {
                            MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " " + ex.Message);
                            MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " " + ex.StackTrace.ToString());
                        }

                        MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " after this.m_UndoService.AddUndoRedo(ConstValues.PROPERTY_NAME_QUERYFILTERS");
                    }
                    m_QueryFilters = value;
                    // In the editor the alarm query follows the default filter; at run time the chosen filter is
                    // subscribed (GetQuery) and the configured alarm query stays.
                    if (IsDistributeAlarm() && DesignTimeMode)
                    {
                        // A blank conversion result, or one equal to the current alarm query,
                        // leaves AlarmQuery_Internal untouched.
                        string convertQueryStr = GetConvertQuery();
                        if (convertQueryStr.Trim() != "" && convertQueryStr.Trim() != AlarmQuery_Internal)
                            AlarmQuery_Internal = convertQueryStr;
                    }     
                    MessageUtil.LogTraceMessage(DateUtil.GetLocalCurrentTime() + " After Save Favorite Filters Count=" + m_QueryFilters.FavoriteFilters.Count);
                }
            }
        }

        /// <summary>
        /// Replaces the backing filter object with an empty FilterProperty, then gives it the
        /// default column list through QueryFilters.
        /// </summary>
        private void InitQueryFilter()
        {
            m_QueryFilters = new FilterProperty(null);
            QueryFilters.SetColumns(BuildDefaultColumnList());				// Set default columns to the filter manager.
        }

        #region IExpressionDataChangeCallback Members

        /// <summary>
        /// userData is the index of the entry in m_ExpressionDataList that was given to Subscribe,
        /// either Count - 1 in BuildExpression or the loop index in SubscribeOperator. An index
        /// past the end, or an update after closing began, is ignored. Updates from providers other
        /// than "system" and "ref" do nothing here; BindExpression later reads their latest values
        /// from the expression objects through GetCurrentValueAndQuality.
        /// </summary>
        void IExpressionDataChangeCallback.OnExpressionDataChange(int userData)
        {
            bool isRefreshedByReference = false;

            if (isClosing)
                return;

            if (userData > m_ExpressionDataList.Count - 1)
            {
                return;
            }

            IExpression expr;
            try
            {
                // A failed lookup, for example a negative userData, is logged and the update is
                // dropped.
                expr = m_ExpressionDataList[userData].Expression;
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("OnExpressionDataChange: Get expression error, reason:" + ex.Message);
                return;
            }

            try
            {
                if (expr != null)
                {
                    String value = "";
                    string exValue = "";
                    // value is a lower-case copy used only for comparisons, while exValue keeps
                    // the original text for storage. With a null Value both stay empty.
                    if (expr.Value != null)
                    {
                        exValue = IDataString(expr.Value);
                        value = IDataString(expr.Value).ToLower();
                    }
                    string exprString = expr.ExpressionString.ToLower();

                    string lowerProviderStr = m_ExpressionDataList[userData].ProviderName.ToLower();
                    // System-provider updates carry the logged-in operator, name or domain into
                    // the UI context. "none", in any letter case because value is lower-cased, is
                    // stored as an empty string. The method returns after any system update, even
                    // one that matches none of the three.
                    if (lowerProviderStr == "system")
                    {
                        if (exprString == "intouch:$operator")
                        {
                            if (value == null || value == "none")
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperator.ToString(), "");
                            }
                            else
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperator.ToString(), exValue);
                            }
                        }
                        else if (exprString == "intouch:$operatorname")
                        {
                            if (value == null || value == "none")
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperatorName.ToString(), "");
                            }
                            else
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperatorName.ToString(), exValue);
                            }
                        }
                        else if (exprString == "intouch:$operatordomain")
                        {
                            if (value == null || value == "none")
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperatorDomain.ToString(), "");
                            }
                            else
                            {
                                m_UIContext.AddParameter(ArchestrA.AlarmGrid.Common.Constants.ContextKey.LoginOperatorDomain.ToString(), exValue);
                            }
                        }

                        return;
                    }
                    else if (lowerProviderStr == "ref")
                    {
                        if (IsDistributeAlarm())
                        {
                            if (Grid.GridManager.ReferenceManager.IsStringContainRef(GetQuery()))
                            {
                                isRefreshedByReference = true; //it must be retrieve to keep in dynamic mode.
                            }
                        }
                        else
                        {
                            Filter filter = QueryFilters.GetFilterByName(FavoritesName);
                            if (filter == null)
                                filter = QueryFilters.DefaultFilter;
                            if (filter.IsRelativeReference())
                            {
                                isRefreshedByReference = true;
                            }
                        }
                    }

                    //first subscribe, if data is not good, it may return "no data"
                    //For area reference in v2.5, we need to do query even not all references resolved.
                    if (isRefreshedByReference)
                    {
                        // A first update often arrives with no data. Both empty and "No Data"
                        // (lower-cased to "no data") are stored as "nodata", so the entry holds a
                        // definite value for the substitution below.
                        if (string.IsNullOrEmpty(value) || value == "no data")
                        {
                            value = "nodata";
                        }

                        string convertQueryStr = ""; 
                        m_ExpressionDataList[userData].Value = value;
                        if (IsDistributeAlarm())
                        {
                            // References in m_SubscribeAlarmQuery are replaced with the stored
                            // values. AlarmQuery_Internal is updated only when no reference
                            // remains, so a partly resolved query never replaces the current one.
                            convertQueryStr = ReplaceReferenceQuery(m_SubscribeAlarmQuery);
                            if (!Grid.GridManager.ReferenceManager.IsStringContainRef(convertQueryStr))
                            {
                                AlarmQuery_Internal = convertQueryStr;
                            }
                        }
                        else
                        {
                            Filter filter = QueryFilters.GetFilterByName(FavoritesName);
                            if (filter == null)
                            {
                                //default filter
                                filter = QueryFilters.DefaultFilter;
                            }
                            // In the non-distributed case, the filter substitutes this entry's
                            // value into its script, and a requery starts only when the filter
                            // reports that a substitution happened.
                            bool blkReplaceSqlScpt = filter.ReplaceSqlScriptExpression(m_ExpressionDataList[userData]);
                            if (blkReplaceSqlScpt)
                            {
                                StartRequery();
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("OnExpressionChange error:" + ex.Message);
            }
        }

        /// <summary>
        /// Searches the expression list linearly for the entry matching a grid row. The expression
        /// text loses a leading "intouch:" (any case), and the row name is reduced by GetTagName.
        /// Provider and node are compared case-insensitively, with null nodes treated as "". For
        /// example, the expression "InTouch:Tank1" matches a row named "Tank1.Hi" with provider
        /// "intouch". The return value says whether an entry was found, not whether it has data.
        /// </summary>
        private bool GetCurrentValueAndQuality(string tagName, string provider, string node, ref string currentValue, ref string quality)
        {
            if (m_ExpressionDataList == null)
                return false;
            string exprstr;
            bool found = false;

            foreach (ExpressionData expData in m_ExpressionDataList)
            {
                try
                {
                    exprstr = expData.Expression.ExpressionString;
                    if (string.IsNullOrEmpty(exprstr))
                    {
                        continue;
                    }
                    if (exprstr.Length >= 8)
                    {
                        // The prefix is checked only when the string has at least eight
                        // characters, because Substring(0, 8) would throw on a shorter one.
                        if (string.Compare(exprstr.Substring(0, 8), "intouch:", true) == 0)
                        {
                            exprstr = exprstr.Substring(8, exprstr.Length - 8);
                        }
                    }
                    
                    // Normalizing an empty node to "" also writes it back into the entry, so later
                    // comparisons see "" as well.
                    if (string.IsNullOrEmpty(expData.Node))
                    {
                        expData.Node = "";
                    }
                    if (string.IsNullOrEmpty(node))
                    {
                        node = "";
                    }
                    if ((string.Compare(exprstr, GetTagName(tagName), true) == 0) &&
                        (string.Compare(expData.Node, node, true) == 0) &&
                        (string.Compare(expData.ProviderName, provider, true) == 0))
                    {
                        found = true;
                        if (expData.Expression == null || expData.Expression.Value == null)
                        {
                            currentValue = "";
                        }
                        else
                        {
                            currentValue = IDataString(expData.Expression.Value);
                        }

                        // A found entry with no value or "no data" yields empty value and quality
                        // and returns true, so BindExpression blanks the cells instead of building
                        // a second subscription.
                        if (string.IsNullOrEmpty(currentValue) ||
                            string.Compare(currentValue, "no data", true) == 0)
                        {
                            currentValue = "";
                            quality = "";
                            return true;
                        }

                        quality = expData.Expression.Quality.GraphicLibraryQuality.ToString();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    MessageUtil.LogInfoMessage("Find error in GetCurrentValueAndQuality, reason is:" + ex.Message + " trace is:" + ex.StackTrace);
                }
            }
            return found;
        }
        

        private void RefreshCurrentValueAndQuality()
        {
        }

        /// <summary>
        /// Creates, subscribes and activates an expression for one grid row. Rows are skipped when
        /// their Name contains " from ", when their ClassBak is the Event class (transition events
        /// carry no current value), when they are InTouch rows from a node other than the local
        /// host name, or when their Name starts with "$". Any failure is logged and the row is left
        /// without a subscription.
        /// </summary>
        private void BuildExpression(DataRowView dr)
        {
            if (isClosing)
                return;
            try
            {
                if (dr["Name"] != null && (dr["Name"].ToString().ToLower().IndexOf(" from ") >= 0))
                {
                    return;
                }

                //Transition Events doesn't have current value.
                if (dr["ClassBak"] != null && 
                    string.Compare(dr["ClassBak"].ToString(), ArchestrA.AlarmGrid.Common.Constants.AlarmClass.Event.ToString(),true)== 0)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(dr["Node"].ToString()) &&
                    (string.Compare(dr["Provider"].ToString(),"intouch",true)==0) && 
                    (string.Compare(dr["Node"].ToString(),Dns.GetHostName(),true)!=0))
                {
                    return;
                }

                if (dr["Name"].ToString().Substring(0, 1) == "$")
                {
                    return;
                }
                bool hasError;

                string nameData;
                // Galaxy tags use the bare row name. Other providers get a "Provider:Name" prefix,
                // and GetTagName then removes any alarm suffix. For example, provider "intouch"
                // and name "Tank1.HiHi" give "intouch:Tank1".
                if (string.Compare(dr["Provider"].ToString(), "galaxy", true) == 0)
                {
                    nameData = dr["Name"].ToString();
                }
                else
                {
                    nameData = dr["Provider"].ToString() + ":" + dr["Name"].ToString();
                }
                IExpression exp;
                string expString = GetTagName(nameData); 
                exp = m_expCreator.CreateExpression();
                // HasError is read before the string is set and compiled, and an error is logged
                // only when compiling changes that flag.
                hasError = exp.HasError;
                exp.ExpressionString = expString;
                exp.Compile(null);

                if (exp.HasError != hasError)
                {
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Compile_Expression", expString));
                }

                ExpressionData expData = new ExpressionData(exp, 0);
                expData.ProviderName = dr["Provider"].ToString();
                if (dr["Node"] == null)
                {
                    expData.Node = "";
                }
                else
                {
                    expData.Node = dr["Node"].ToString();
                }

                // The entry is added before subscribing so its index is Count - 1. With three
                // entries already present, the new one sits at index 3 and 3 is the userData the
                // callback later receives.
                m_ExpressionDataList.Add(expData);

                int userData = m_ExpressionDataList.Count;
                m_SubscriptionService.Subscribe(expData.Expression, this, userData - 1, out expData.SubscriptionHandle);
                expData.IsSubscribed = true;

                m_SubscriptionService.Activate(expData.SubscriptionHandle);
                expData.IsActivated = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("BuildExpression error:" + ex.Message);
            }
        }

        /// <summary>
        /// Cuts the name at the first alarm suffix found, trying them in a fixed order. Because
        /// ".Hi" is tried before ".HiHi", a name such as "Pump.HiHi" is already cut to "Pump" by
        /// the ".Hi" check. The search is case-insensitive and looks anywhere in the name, not only
        /// at the end. "HiAlarm" is matched without a leading dot. A name with no match is returned
        /// unchanged.
        /// </summary>
        string GetTagName(string tagName)
        {
            int pos = tagName.IndexOf(".LoLo", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }

            pos = tagName.IndexOf(".Lo", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }

            pos = tagName.IndexOf(".Hi", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }

            pos = tagName.IndexOf(".HiHi", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }


            pos = tagName.IndexOf(".Dev", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }

            pos = tagName.IndexOf(".Roc", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }

            pos = tagName.IndexOf("HiAlarm", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                return tagName.Substring(0, pos);
            }
            return tagName;
        }


        /// <summary>
        /// Ensures every "system" or "ref" entry is both subscribed and activated, using its list
        /// position as userData so the callback finds it. The IsSubscribed and IsActivated flags
        /// keep a repeated call from subscribing an entry twice. An exception ends the loop for the
        /// remaining entries and is logged as an error.
        /// </summary>
        private void SubscribeOperator()
        {
            if (isClosing)
                return;
            string providerName;
            try
            {
                int count = m_ExpressionDataList.Count;
                if (count <= 0)
                    return;
                for (int i = 0; i < count; i++)
                {
                    providerName = m_ExpressionDataList[i].ProviderName;
                    //"$operator" is in system provider, its name is "operator"
                    if (string.Compare(providerName, "system", true) == 0 ||  //$operator, $operatoname
                        string.Compare(providerName, "ref", true) == 0)  //ref, $ref
                    {
                        if (!m_ExpressionDataList[i].IsSubscribed)
                        {
                            m_SubscriptionService.Subscribe(m_ExpressionDataList[i].Expression, this, i, out m_ExpressionDataList[i].SubscriptionHandle);
                            m_ExpressionDataList[i].IsSubscribed = true;
                            MessageUtil.LogTraceMessage("SubscribeOperator : expression data=" + m_ExpressionDataList[i].Expression.ExpressionString + " Handle=" + m_ExpressionDataList[i].SubscriptionHandle);
                        }
                        if (!m_ExpressionDataList[i].IsActivated)
                        {
                            MessageUtil.LogTraceMessage("SubscribeOperator Active : expression data=" + m_ExpressionDataList[i].Expression.ExpressionString + " Handle=" + m_ExpressionDataList[i].SubscriptionHandle);

                            m_SubscriptionService.Activate(m_ExpressionDataList[i].SubscriptionHandle);
                            m_ExpressionDataList[i].IsActivated = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String errorKey = "Error_Subscribe_Expression";
                MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage(errorKey, ex.Message));
            }
        }

        private void SubscribeExpressions()
        {
  
        }
       

     
        /// <summary>
        /// Double, float and integer values are formatted with ToString in the current culture.
        /// Every other data type uses the String property of the IData value.
        /// </summary>
        private string IDataString(IData idatavalue)
        {
            switch (idatavalue.DataType)
            {
                case aaDataType.aaDouble:
                   return idatavalue.Double.ToString();
                case aaDataType.aaFloat:
                    return idatavalue.Float.ToString();
                case aaDataType.aaInteger:
                    return idatavalue.Integer.ToString();
                default:
                   return idatavalue.String;
            }
        }

        /// <summary>
        /// Runs only in distributed-alarm mode, and only when the columns manager reports
        /// CurrentValue or Quality as visible and one of those column keys, compared in lower case,
        /// is among the visible headers of the active scroll region. An exception during these
        /// checks is logged, but the method then goes on to the row step.
        /// </summary>
        private void BindExpression()         // expression will add current value, quality in dynamicaly connection
        {
            if (isClosing)
                return;

            if (!IsDistributeAlarm())
                return;

            try
            {
               
                //Process only if current value or quality is visible.
                if (m_ColumnsManager.IsCurrentValueOrQualityVisible() == false)
                {
                    return;
                }
                VisibleHeadersCollection visibleHeaders = grdFENTEVEX.ActiveColScrollRegion.VisibleHeaders;
                if (visibleHeaders == null)
                {
                    return;
                }

                // if there are not columns "CurrentValue","Quality" in the visble header, not to calculate.
                bool isValueQualityVisible = false;
                foreach (VisibleHeader header in visibleHeaders)
                {
                    string headerKey = header.Header.Column.Key.ToLower();
                    if (headerKey.Equals("currentvalue") ||
                        headerKey.Equals("quality"))
                    {
                        isValueQualityVisible = true;
                    }
                }

                if (isValueQualityVisible == false)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("BindExpression Error:" + ex.Message);
            }
            try
            {
                // Each visible current-alarm row is filled from an existing expression entry. A
                // row without one gets a new subscription, so its cells stay empty until a later
                // call finds the value.
                List<UltraGridRow> rows = m_RuntimeBehaviorManager.GetVisibleRows4CurrentAlarm();
                if (rows == null)
                {
                    return;
                }

                string node = "";
                string name = "";
                string provider = "";
                bool hasValue = false;
                string currentValue = "";
                string quality = "";
                try
                {
                    // BeginUpdate suspends grid painting while cells are written; EndUpdate sits
                    // in the finally block so painting resumes even if a row throws.
                    grdFENTEVEX.BeginUpdate();
                    foreach (UltraGridRow row in rows)   //visible rows
                    {
                        DataRowView dr = (DataRowView)row.ListObject;
                        if (dr == null)
                        {
                            continue;
                        }
                        node = dr["Node"] == null ? "" : dr["Node"].ToString();
                        name = dr["Name"] == null ? "" : dr["Name"].ToString();
                        provider = dr["Provider"] == null ? "" : dr["Provider"].ToString();
                        hasValue = GetCurrentValueAndQuality(name, provider, node, ref currentValue, ref quality);
                        if (hasValue)
                        {
                            dr["CurrentValue"] = currentValue;
                            dr["Quality"] = GetLocalizedQualty(quality);
                        }
                        else
                        {
                            BuildExpression(dr);
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("BuildExpression or BindExpression Error:" + ex.Message);
                }
                finally
                {
                    grdFENTEVEX.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("BindExpression Error:" + ex.Message);
            }            
        }

        /// <summary>
        /// Maps the five known quality names, matched case-insensitively, to localized strings. Any
        /// other text is returned unchanged, and null or empty input returns "".
        /// </summary>
        private string GetLocalizedQualty(string quality)
        {
            if(string.IsNullOrEmpty(quality))
                return "";
            string str = quality.ToLower();
            if (str == "bad")
            {
                quality = StringUtil.GetLocalizationString("Quality_Bad");
            }
            else if (str == "good")
            {
                quality = StringUtil.GetLocalizationString("Quality_Good");
            }
            else if (str == "initializing")
            {
                quality = StringUtil.GetLocalizationString("Quality_Initializing");
            }
            else if (str == "uncertain")
            {
                quality = StringUtil.GetLocalizationString("Quality_Uncertain");
            }
            else if (str == "unknown")
            {
                quality = StringUtil.GetLocalizationString("Quality_Unknown");
            }

            return quality;
        }
        #endregion

        /// <summary>
        /// The default filter criteria are rewritten only when Util finds an alarm-group file,
        /// which also returns its path by ref, and at least one part of AlarmQuery resolves to
        /// alarm groups in it.
        /// </summary>
        private void ConvertDefaultFilter()
        {
            string Almgrppath = "";
            int groupCount = 0;
            bool FileExist = Util.IsAlrmgrpFileExist(ref Almgrppath);
            if (FileExist)
            {
                groupCount = GetInTouchAlmGroupCount(Almgrppath);
                if (groupCount > 0)
                {
                    QueryFilters.DefaultFilter.FilterCriteria = FilterConvert(AlarmQuery, Almgrppath);
                }
            }

        }
        /// <summary>
        /// Counts the non-blank parts of AlarmQuery that contain neither a backslash nor "!", and
        /// for which the group file yields a non-null first provider string.
        /// </summary>
        private int GetInTouchAlmGroupCount(string Almgrppath)
        {
            int groupCount = 0;
            string[] AlmQuery = StringUtil.SplitQuerys(AlarmQuery);

            for (int i = 0; i < AlmQuery.Length; i++)
            {
                if (AlmQuery[i].Trim() != "")
                {
                    if ((AlmQuery[i].IndexOf("\\") < 0) && (AlmQuery[i].IndexOf("!") < 0))
                    {
                        string[] ProviderStrs = Util.GetProviderStrs(AlmQuery[i],Almgrppath);
                        if (ProviderStrs[0] != null)
                        {
                            groupCount++;
                        }                        
                    }
                }
            }
            return groupCount;
        }
        /// <summary>
        /// For each group part, every provider string up to the first null element is converted
        /// through QueryFilterConverter and joined with " OR ". The result replaces the text
        /// "Provider = '&lt;part&gt;'" in the default criteria, wrapped in parentheses. For
        /// example, a part "G1" with two provider strings turns "Provider = 'G1'" into "(A OR B)",
        /// where A and B are their conversions. A part whose placeholder is absent from the
        /// criteria changes nothing.
        /// </summary>
        private string FilterConvert(string AlmQuery, string Almgrppath)
        {
            string strQueryFilter = QueryFilters.DefaultFilter.FilterCriteria;
            string[] strQueries = StringUtil.SplitQuerys(AlmQuery);
            if (strQueries.Length > 0)
            {
                int index = 0;
                int index_2 = 0;

                for (int i = 0; i < strQueries.Length; i++)
                {
                    if (strQueries[i].Trim() != "")
                    {
                        string strConverQuery="";
                        index += 1;
                        QueryFilterConverter qFilterConverter = new QueryFilterConverter(ColumnsManager.GetColumnList());
                        if ((strQueries[i].IndexOf("\\") < 0) && (strQueries[i].IndexOf("!") < 0))
                        {
                            string[] ProviderStrs = Util.GetProviderStrs(strQueries[i],Almgrppath);
                            index_2 = 0;
                            while (ProviderStrs[index_2] != null)
                            {                                
                                string strRawConverQuery = qFilterConverter.ConvertQuery(ProviderStrs[index_2]).GetScriptForSave();
                                if (index_2 == 0)
                                {
                                    strConverQuery = strRawConverQuery;
                                }
                                else
                                    strConverQuery = strConverQuery + " OR " + strRawConverQuery;
                                index_2++;
                            }
                            string strQUERY = "Provider = '" + strQueries[i] + "'";
                            if (strQueryFilter.Contains(strQUERY))
                            {
                                strConverQuery = "(" + strConverQuery + ")";
                                strQueryFilter = strQueryFilter.Replace(strQUERY, strConverQuery);
                            }
                            
                        }
                    }
                    
                }
            }
            return strQueryFilter;
        }
		#endregion
        
        #region REST
        /// <summary>
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        internal bool RetrieveUsingREST
        {
            get { return bRetrieveUsingREST; }
            set
            {
                if (bRetrieveUsingREST != value)
                {
                    bRetrieveUsingREST = value;
                    OnPropertyChanged("RetrieveUsingREST");
                }
            }
        }
        /// <summary>
        /// A plain flag with no change notification, unlike RetrieveUsingREST.
        /// </summary>
        internal bool IsRESTflagChanged
        {
            get { return isRESTflagChanged; }
            set { isRESTflagChanged = value; }
        }

        /// <summary>
        /// Read-only access to the alarm data provider field; this property never creates or
        /// replaces it.
        /// </summary>
        public AlarmMgrDataProviderCOM.AlarmMgrDataProvider AlarmProvider
        {
            get
            {
                return alarmProvider;
            }
        }
       
        #endregion
    }
}
