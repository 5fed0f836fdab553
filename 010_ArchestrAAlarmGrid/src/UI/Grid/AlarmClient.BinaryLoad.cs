/*
 * Restores and persists the alarm grid's settings through a versioned binary stream, reads time
 * settings from XML attributes, and subscribes to relative references found in the alarm query or
 * the active filter. Load reads a format version through AlarmClientLoadSave and then picks a
 * reader. Each newer reader first calls the next older one and then reads its extra trailing
 * fields, so the fields are read in the same order that Save writes them. isLoading stays true
 * from the start of the read sequence to its end. Reference values live in m_ExpressionDataList as
 * expressions tagged with the provider name "ref", and GetRefValue finds them there.
 */
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace ArchestrA.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region replace related
        /// <summary>
        /// If the query contains relative reference
        /// get all the reference
        /// </summary>
        private List<string> GetAllRefString(string query)
        {
            // An empty or null query gives null rather than an empty list, so callers must check
            // before using Count; StartSubscribeReference only calls this after IsStringContainRef
            // has matched the query.
            if (string.IsNullOrEmpty(query))
                return null;

            List<string> refString = new List<string>();
            string[] queryElementArray = StringUtil.SplitQuerys(query);
            foreach (string element in queryElementArray)
            {
                if (string.IsNullOrEmpty(element))
                    continue;

                // Each query element is split on '!': part 0 is the source, and parts 1 and 2 may
                // hold references. For example, "host\galaxy!x!y" has the source "host\galaxy", so
                // "x" and "y" are both checked.
                string[] dataParameters = element.Split('!');
                string source = dataParameters[0].ToLower();
                // The source is lowercased before the test, so a source ending in "\Galaxy" also
                // matches, and any element from another source is skipped.
                if (!source.EndsWith("\\galaxy"))
                    continue;

                string refTemp = "";
                if (dataParameters.Length >= 2)
                {
                    // The part is lowercased before the reference manager sees it, so the
                    // reference strings returned here are always lowercase.
                    refTemp = dataParameters[1].ToLower();
                    if (Grid.GridManager.ReferenceManager.IsStringContainRef(refTemp))
                    {
                        refString.Add(Grid.GridManager.ReferenceManager.GetRefString(refTemp));
                    }
                }

                if (dataParameters.Length >= 3)
                {
                    refTemp = dataParameters[2].ToLower();
                    if (Grid.GridManager.ReferenceManager.IsStringContainRef(refTemp))
                    {
                        refString.Add(Grid.GridManager.ReferenceManager.GetRefString(refTemp));
                    }
                }
            }

            return refString;
        }

        /// <summary>
        /// Get the value of relative reference
        /// </summary>
        /// <param name="refStr">refrence string</param>
        /// <returns>the value of reference</returns>
        private string GetRefValue(string refStr)
        {
            // Only entries tagged "ref" by CreateRefExpression are considered, and the match
            // ignores case.
            foreach (ExpressionData refExpression in m_ExpressionDataList)
            {
                if (refExpression.ProviderName.ToLower() == "ref")
                {
                    if (refExpression.Expression.ExpressionString.ToLower() == refStr.ToLower())
                    {
                        return refExpression.Value;
                    }
                }
            }
            // When no matching reference expression exists, the empty string is returned in place
            // of a value.
            return string.Empty;
        }

        /// <summary>
        /// Create the expression of reference
        /// </summary>
        /// <param name="refStr">relative reference</param>
        private void CreateRefExpression(string refStr)
        {
            // The list is created on demand, so the first reference expression can be added even
            // if nothing else set up the list.
            if (null == m_ExpressionDataList)
            {
                m_ExpressionDataList = new List<ExpressionData>();
            }

            // This prevents duplicate subscriptions: an expression string that is already present,
            // compared without case, returns early. The check covers every entry, whether or not
            // it is tagged "ref".
            foreach (ExpressionData data in m_ExpressionDataList)
            {
                if (data != null
                    && !string.IsNullOrEmpty(data.Expression.ExpressionString)
                    && data.Expression.ExpressionString.ToLower() == refStr.ToLower())
                {
                    return;
                }
            }
            
            IExpression refExpression = m_expCreator.CreateExpression();
            // The error state is recorded before compiling, and an error is logged only when
            // compiling changes it, so an expression that starts out in error is not reported
            // again.
            bool IsInitiallyInError = refExpression.HasError;
            string expressionSourceString = refStr;
            refExpression.ExpressionString = expressionSourceString;
            //Compile the expression
            refExpression.Compile(null);

            if (refExpression.HasError != IsInitiallyInError)
            {
                MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Compile_Expression", new object[1] { expressionSourceString }));
            }

            ExpressionData refData = new ExpressionData(refExpression, 0);
            // The "ref" provider name is the tag GetRefValue uses to tell these entries apart from
            // the control's other expressions.
            refData.ProviderName = "ref";
            m_ExpressionDataList.Add(refData);
        }

        /// <summary>
        /// Runs only at runtime and only when an expression creator exists. It builds a reference
        /// expression for each relative reference, and then calls SubscribeOperator only if at
        /// least one reference was found.
        /// </summary>
        private void StartSubscribeReference()
        {
            if (DesignTimeMode || null == m_expCreator)
                return;

            if (IsDistributeAlarm())
            {
            //On load, use the provider to subscribe the data reference of the alarm
            //after a new query, also run this method
                m_SubscribeAlarmQuery = GetQuery();

                bool bHasRef = false;
                if ( Grid.GridManager.ReferenceManager.IsStringContainRef(m_SubscribeAlarmQuery) )
                {
                    List<string> refList = GetAllRefString( m_SubscribeAlarmQuery );
                    int iRefLst = refList.Count;
                    for (int iRef = 0; iRef < iRefLst; iRef++)
                    {
                        CreateRefExpression(refList[iRef]);
                    }
                    bHasRef = true;
                }

                if (bHasRef)
                {
                    SubscribeOperator();
                }
            }
            else
            {
                // In the non-distributed branch, references come from the filter named by
                // FavoritesName, and the default filter is used when no filter has that name.
                Filter fData =  QueryFilters.GetFilterByName(FavoritesName);
                if (fData == null) fData = QueryFilters.DefaultFilter;
                if (fData.IsRelativeReference()) 
                {
                    List<string> refList = fData.GetRefStrs();
                    int iRefLst = refList.Count;
                    for (int iRef = 0; iRef < iRefLst; iRef++)
                    {
                        CreateRefExpression(refList[iRef]);
                    }

                    SubscribeOperator();
                }
            }
        }

        /// <summary>
        /// Replaces four fixed tokens with the current tag and area references. For example, with
        /// m_CurrentAreaRef set to "Line1", "area=myarea" becomes "area=Line1". string.Replace here
        /// is ordinal and case-sensitive, so "MyArea" would be left unchanged.
        /// </summary>
        private string ReplaceRef(string query)
        {
            query = query.Replace("me.tagname", m_CurrentTagRef);
            query = query.Replace("mytagname", m_CurrentTagRef);
            query = query.Replace("me.area", m_CurrentAreaRef);
            query = query.Replace("myarea", m_CurrentAreaRef);
            return query;

        }
        #endregion

        #region IWellKnownClientControl 成员
        /// <summary>
        /// This method is used to read the saved data when loading the object.
        /// </summary>
        /// <param name="reader">The reader object.</param>
        void IWellKnownClientControl.Load(IBinaryReader reader)
        {
            Logger.GetLog().Trace("Load(IBinaryReader reader) begin");
            WTSUtil.WriteLog("Load(IBinaryReader reader) begin-------------");

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load column list");

            // Stays true across the whole versioned read and the binding steps that follow, and is
            // reset only at the end of Load.
            isLoading = true;

            // AlarmClientLoadSave reads the version header first. The version decides the field
            // layout. A version above 103 reads everything, including the shelve colours. Version
            // 102 or 103 stops after RequiresShelveSignature. Version 100 or 101 stops after the
            // acknowledge signature fields. Anything lower uses the oldest layout.
            uint FENTEVEXVersion = AlarmClientLoadSave.Load(reader);
            if (FENTEVEXVersion > 103)
            {
                LoadLatestVersion(reader, FENTEVEXVersion);
            }
            else if (FENTEVEXVersion >= 102)
            {
                LoadVersion103(reader, FENTEVEXVersion);
            }
            else if (FENTEVEXVersion >= 100)
            {
                LoadVersion101(reader, FENTEVEXVersion);
            }
            else
            {
                LoadOldVersion(reader);
            }

            
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to bind Column");
            try
            {
                // bind current column into grid control.
                m_ColumnsManager.BindColumns();
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) bind columns error:" + ex.Message);
            }
            if (!DesignTimeMode)
            {
                    Logger.GetLog().Trace("Load(IBinaryReader reader): Start to query alarm");
            }
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to set status bar");
            try
            {
                // A status-bar or menu failure is logged but does not abort the load, and
                // isLoading is still reset afterwards.
                contextMenu.ResetItems();
                m_AlarmStatusManager.SetStatusBarData();
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) status bar error:" + ex.Message);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader) end"); 
            isLoading = false;
        }
        /// <summary>
        /// Reads the RetrieveUsingREST flag, which exists only from version 101 on. After setting
        /// it, UpdateColumnList runs. For version 100 nothing is read, so the stream position stays
        /// on the query filter data.
        /// </summary>
        private void LoadVersion(IBinaryReader reader, uint FENTEVEXVersion)
        {
            if (FENTEVEXVersion >= 101)
            {
                RetrieveUsingREST = reader.ReadBoolean();
                UpdateColumnList();
            }
        }

        private void LoadOldVersion(IBinaryReader reader)
        {
            try
            {
                LoadColumnList(reader);
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) LoadColumnList error:" + ex.Message);
                // If the stored column list cannot be read, the default columns are used so that
                // the grid still has something to bind.
                GetDefaultColumnList();
            }
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to add column list to context");
            try
            {//the additional column list
                // A cloned copy of the loaded column list is stored in the UI context under
                // OrigialColumnList. Later edits to the live list then leave this snapshot
                // unchanged.
                m_UIContext.AddParameter(ContextKey.OrigialColumnList.ToString(), m_ColumnsManager.CloneColumnList(m_ColumnsManager.GetColumnList()));
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) add originalcolumnlist error:" + e.Message);
                GetDefaultColumnList();
            }
          
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load properties"); 
            try
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin!!!");
                AllowColumnResize = reader.ReadBoolean(); 
                AutoResumeDuration = reader.ReadInt32(); 
                AutoScroll = reader.ReadBoolean();
                Domain = reader.ReadString();
                m_FavoritesName = reader.ReadString();
                FlashUnAckAlarms = reader.ReadBoolean(); 
                Font = reader.ReadString(); 
                GridColor = StringUtil.ConvertRGBToColor(reader.ReadString());

                // This bool and string are read and discarded. Save writes fixed values into these
                // slots, so the reads only keep the stream position in step with the layout.
                bool tempBool = reader.ReadBoolean();
                string tempStr = reader.ReadString();

                HideErrors = reader.ReadBoolean(); 
                MaxDatabaseRecords = reader.ReadInt32(); 
                NewAlarmEventMode = reader.ReadInt32(); 
                tempBool = reader.ReadBoolean();
                tempStr = reader.ReadString(); 
                QueryStartup = reader.ReadBoolean(); 
                RetainHidden = reader.ReadBoolean(); 
                ShowContextMenu = reader.ReadBoolean(); 
                ShowGrid = reader.ReadBoolean(); 
                ShowHeading = reader.ReadBoolean(); 
                NoRecordsMessage.Enabled = reader.ReadBoolean(); 
                ShowStatusBar = reader.ReadBoolean(); 
                Time.Type = reader.ReadBoolean(); 
                Time.Format = reader.ReadString();
                UpdateToCurrentTime = reader.ReadBoolean();
                Visible = reader.ReadBoolean();
                WindowColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                SetTimeZone(reader.ReadString());
                // When SetTimeZone leaves the zone empty, the zone comes from
                // DateUtil.GetCurrentTimeZone.
                if (TimeZone.m_TimeZone == "")
                {
                    SetTimeZone(DateUtil.GetCurrentTimeZone());
                }
                AlarmQuery_Internal = reader.ReadString(); 
                RowSelection = reader.ReadString(); 

                AckComment.DefaultValue = reader.ReadString(); 
                AckComment.UseDefault = reader.ReadBoolean();

                Database.Authentication = reader.ReadString(); 
                Database.Name = reader.ReadString(); 
                Database.Password = reader.ReadString(); 
                Database.ServerName = reader.ReadString(); 
                Database.UserID = reader.ReadString();

                EventColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                EventColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                HeadingColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                HeadingColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                SortColumn_Internal.First = reader.ReadString();
                SortColumn_Internal.Second = reader.ReadString();
                SortColumn_Internal.Third = reader.ReadString();
                SortOrder.First = reader.ReadBoolean();
                SortOrder.Second = reader.ReadBoolean();
                SortOrder.Third = reader.ReadBoolean();

                LoadTimeRangePicker(reader);

                NoRecordsMessage.Message = reader.ReadString();

                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin to load menu!!!");
                // The oldest layout always uses the old context menu format.
                ContextMenu.LoadOldVersion(reader);

                AlarmColor.Load(reader);
            }
            catch (Exception e)
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) error in the process!!!");
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) load properties error:" + e.Message);
            }
 
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load query filter"); 
            try
            {
               // The filter set is replaced by whatever is read from the stream.
               // ConvertDefaultFilter runs only at runtime.
               QueryFilters = QueryFilters.Load(reader);
               if (!DesignTimeMode) ConvertDefaultFilter();
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) load query filter error:" + e.Message);
            }
          
            if (!DesignTimeMode)
            {
                // The second Load, given the control itself, runs only at runtime and sits outside
                // the try above, so its exceptions are not caught here.
                QueryFilters.Load(this);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load Client Mode"); 
            try
            {
                // The stored integer chooses the client mode: 2 to 5 map to the recent and
                // historical modes, and any other value, including 1 or an unknown number, gives
                // CurrentAlarms.
                switch (reader.ReadInt32())
                {
                    case 2:
                        m_ClientMode = AlarmControlType.RecentAlarmsAndEvents;
                        break;
                    case 3:
                        m_ClientMode = AlarmControlType.HistoricalAlarms;
                        break;
                    case 4:
                        m_ClientMode = AlarmControlType.HistoricalEvents;
                        break;
                    case 5:
                        m_ClientMode = AlarmControlType.HistoricalAlarmsAndEvents;
                        break;
                    default:
                        m_ClientMode = AlarmControlType.CurrentAlarms;
                        break;
                }

                m_TimeFormat.Type = reader.ReadBoolean();
            }
            
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader)  load client mode error:" + e.Message);
            }
            
            try
            {
                // This is the last field in the oldest layout. A stream that ends before it only
                // logs a trace.
                ShowGroupByHeader = reader.ReadBoolean();
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader)  load ShowRowHeader error:" + e.Message);
            }
        }
        /// <summary>
        /// For versions above 103: reads everything LoadVersion103 reads, then the shelve
        /// background and foreground colours, which are the last two values Save writes.
        /// </summary>
        private void LoadLatestVersion(IBinaryReader reader, uint FENTEVEXVersion)
        {
            LoadVersion103(reader, FENTEVEXVersion);
            ShelveColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
            ShelveColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());
        }
        /// <summary>
        /// For versions 102 and 103: reads the version-101 layout plus the RequiresShelveSignature
        /// flag, which follows the acknowledge signature fields.
        /// </summary>
        private void LoadVersion103(IBinaryReader reader, uint FENTEVEXVersion)
        {
            LoadVersion101(reader, FENTEVEXVersion);
            RequiresShelveSignature = reader.ReadBoolean();
        }
        /// <summary>
        /// Reads the shared layout used by versions 100 to 103 in the same field order as Save.
        /// Most sections are wrapped in their own try, so one bad section logs a warning and the
        /// load goes on with the next one.
        /// </summary>
        private void LoadVersion101(IBinaryReader reader, uint FENTEVEXVersion)
        {
            try
            {
                LoadColumnList(reader);
            }
            catch (Exception e)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load column list: " + e);
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to add column list to context");
            try
            {//the additional column list
                m_UIContext.AddParameter(ContextKey.OrigialColumnList.ToString(), m_ColumnsManager.CloneColumnList(m_ColumnsManager.GetColumnList()));
            }
            catch (Exception e)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to set column list: " + e);
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load properties");
            try
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin!!!");
                AllowColumnResize = reader.ReadBoolean();
                AutoResumeDuration = reader.ReadInt32();
                AutoScroll = reader.ReadBoolean();
                Domain = reader.ReadString();
                m_FavoritesName = reader.ReadString();
                FlashUnAckAlarms = reader.ReadBoolean();
                Font = reader.ReadString();
                GridColor = StringUtil.ConvertRGBToColor(reader.ReadString());

                bool tempBool = reader.ReadBoolean();
                string tempStr = reader.ReadString();

                HideErrors = reader.ReadBoolean();
                MaxDatabaseRecords = reader.ReadInt32();
                NewAlarmEventMode = reader.ReadInt32();
                tempBool = reader.ReadBoolean();
                tempStr = reader.ReadString();
                QueryStartup = reader.ReadBoolean();
                RetainHidden = reader.ReadBoolean();
                ShowContextMenu = reader.ReadBoolean();
                ShowGrid = reader.ReadBoolean();
                ShowHeading = reader.ReadBoolean();
                NoRecordsMessage.Enabled = reader.ReadBoolean();
                ShowStatusBar = reader.ReadBoolean();
                Time.Type = reader.ReadBoolean();
                Time.Format = reader.ReadString();
                UpdateToCurrentTime = reader.ReadBoolean();
                Visible = reader.ReadBoolean();
                WindowColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                SetTimeZone(reader.ReadString());
                if (TimeZone.m_TimeZone == "")
                {
                    SetTimeZone(DateUtil.GetCurrentTimeZone());
                }
                AlarmQuery_Internal = reader.ReadString();
                RowSelection = reader.ReadString();

                AckComment.DefaultValue = reader.ReadString();
                AckComment.UseDefault = reader.ReadBoolean();

                Database.Authentication = reader.ReadString();
                Database.Name = reader.ReadString();
                Database.Password = reader.ReadString();
                Database.ServerName = reader.ReadString();
                Database.UserID = reader.ReadString();

                EventColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                EventColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                HeadingColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                HeadingColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                SortColumn_Internal.First = reader.ReadString();
                SortColumn_Internal.Second = reader.ReadString();
                SortColumn_Internal.Third = reader.ReadString();
                SortOrder.First = reader.ReadBoolean();
                SortOrder.Second = reader.ReadBoolean();
                SortOrder.Third = reader.ReadBoolean();

                LoadTimeRangePicker(reader);

                NoRecordsMessage.Message = reader.ReadString();

                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin to load menu!!!");
                // Version 101 stores the context menu in the old format, and version 102 and above
                // use the newer one. For example, version 101 goes to LoadOldVersion and version
                // 103 goes to Load.
                if (FENTEVEXVersion > 101)
                {
                    ContextMenu.Load(reader);
                }
                else
                {
                    ContextMenu.LoadOldVersion(reader);
                }
                AlarmColor.Load(reader);
            }
            catch (Exception e)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load properties: " + e);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load query filter");
            // The REST flag has to be read before the query filters, because Save writes
            // RetrieveUsingREST just before QueryFilters.Save.
            LoadVersion(reader, FENTEVEXVersion);
            try
            {
                // The filter set is reset by InitQueryFilter before the stored one is read into
                // its place.
                InitQueryFilter();
                QueryFilters = QueryFilters.Load(reader);
                if (!DesignTimeMode) ConvertDefaultFilter();
            }
            catch (Exception e)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load query filter:" + e);
            }

            if (!DesignTimeMode)
            {
                try { QueryFilters.Load(this); }
                catch (Exception e)
                {
                    MessageUtil.LogWarningMessage("Alarm client failed to load runtime query filters: " + e);
                }
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load Client Mode");
            try
            {
                switch (reader.ReadInt32())
                {
                    case 2:
                        m_ClientMode = AlarmControlType.RecentAlarmsAndEvents;
                        break;
                    case 3:
                        m_ClientMode = AlarmControlType.HistoricalAlarms;
                        break;
                    case 4:
                        m_ClientMode = AlarmControlType.HistoricalEvents;
                        break;
                    case 5:
                        m_ClientMode = AlarmControlType.HistoricalAlarmsAndEvents;
                        break;
                    default:
                        m_ClientMode = AlarmControlType.CurrentAlarms;
                        break;
                }

                m_TimeFormat.Type = reader.ReadBoolean();
            }
            catch (Exception e)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load client mode: " + e);
            }

            // These four reads are outside any try, so a stream that ends early or a read failure
            // here propagates out of Load.
            ShowGroupByHeader = reader.ReadBoolean();
            AckSignature.Required = reader.ReadBoolean();
            AckSignature.MinPriority = reader.ReadInt32();
            AckSignature.MaxPriority = reader.ReadInt32();
        }

        /// <summary>
        /// This method is used to write the data in the control about to be saved.
        /// </summary>
        /// <param name="writer">The writer object.</param>
        void IWellKnownClientControl.Save(IBinaryWriter writer)
        {
            try
            {
                // The write order below must match LoadLatestVersion exactly: the version header,
                // the column list, the property block, the context menu, the alarm colours, the
                // REST flag, the filters, the client mode, the time type, the group header, the
                // acknowledge signature, the shelve signature and the shelve colours.
                AlarmClientLoadSave.Save(writer);
                SaveColumnList(writer);

                writer.Write(m_AllowColumnResize);
                writer.Write(m_AutoResumeDuration);
                writer.Write(m_AutoScroll);
                writer.Write(m_Domain);
                writer.Write(m_FavoritesName);
                writer.Write(m_FlashUnAckAlarms);
                writer.Write(m_Font);
                writer.Write(StringUtil.ConvertColorToRGB(m_GridColor)); 
                // A fixed bool and string fill the two slots that every loader reads and discards.
                // They must stay here, or each later field would be read one position off.
                writer.Write(true);
                writer.Write("");
                writer.Write(m_HideErrors);
                writer.Write(m_MaxDatabaseRecords);
                writer.Write(m_NewAlarmEventMode);
                // This is the second fixed pair of slots, matched by the second discarded read in
                // the loaders.
                writer.Write(true);
                writer.Write("");
                writer.Write(m_QueryStartup);
                writer.Write(m_RetainHidden);
                writer.Write(m_ShowContextMenu);
                writer.Write(m_ShowGrid);
                writer.Write(m_ShowHeading);
                writer.Write(m_NoRecordsMessage.Enabled);
                writer.Write(m_ShowStatusBar);
                // Time.Type is written here, while m_TimeFormat.Type is written again after the
                // client mode. The loaders read these two values into Time.Type and
                // m_TimeFormat.Type at the matching positions.
                writer.Write(Time.Type);
                writer.Write(m_TimeFormat_Format);
                writer.Write(m_UpdateToCurrentTime);
                writer.Write(m_Visible);

                writer.Write(StringUtil.ConvertColorToRGB(m_WindowColor));
                writer.Write(m_TimeZone.m_TimeZone);
                writer.Write(m_AlarmQuery);
                writer.Write(m_RowSelection);

                writer.Write(AckComment.DefaultValue);
                writer.Write(AckComment.UseDefault);

                writer.Write(Database.Authentication); 
                writer.Write(Database.Name); 
                writer.Write(Database.Password); 
                writer.Write(Database.ServerName); 
                writer.Write(Database.UserID);

                writer.Write(StringUtil.ConvertColorToRGB(EventColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(EventColor.ForeGround));

                writer.Write(StringUtil.ConvertColorToRGB(HeadingColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(HeadingColor.ForeGround));

                writer.Write(SortColumn_Internal.First);
                writer.Write(SortColumn_Internal.Second);
                writer.Write(SortColumn_Internal.Third);
                writer.Write(SortOrder.First);
                writer.Write(SortOrder.Second);
                writer.Write(SortOrder.Third);

                SaveTimeRangePicker(writer);

                writer.Write(m_NoRecordsMessage.Message);

                ContextMenu.Save(writer);

                AlarmColor.Save(writer);

                writer.Write(RetrieveUsingREST);
                QueryFilters.Save(writer);
                writer.Write(ClientMode);
                writer.Write(m_TimeFormat.Type);
                writer.Write(m_ShowGroupByHeader);
                writer.Write(AckSignature.Required);
                writer.Write(AckSignature.MinPriority);
                writer.Write(AckSignature.MaxPriority);
                writer.Write(RequiresShelveSignature);
                writer.Write(StringUtil.ConvertColorToRGB(ShelveColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(ShelveColor.ForeGround));
            }
            catch (Exception e)
            {
                // On failure, the user sees an error message and the stack trace is logged. The
                // writer may already hold part of the data at that point.
                RuntimeBehaviorManager.DisplayErrorMessage(
                    StringUtil.GetErrorMessage("Error_Save_BinaryFile", e.Message));
                WTSUtil.WriteLog(e.StackTrace);
                if (e.InnerException != null)
                    WTSUtil.WriteLog(e.InnerException.Message);
            }
        }

        #endregion
        private void LoadTimeSettings(XmlNode nodeIn)
        {
            // Each attribute is optional. A missing or empty attribute leaves the current setting
            // unchanged.
            if (nodeIn != null)
            {
                XmlNode node;

                node = nodeIn.Attributes.GetNamedItem(XmlUseNETFormat);
                if (node != null && !string.IsNullOrEmpty(node.Value))
                {
                    // bool.Parse accepts only "True" or "False", ignoring case, and throws on any
                    // other text. That exception is not caught here.
                    Time.Type = bool.Parse(node.Value);
                }

                node = nodeIn.Attributes.GetNamedItem(XmlTimeFormat);
                // Whitespace-only formats are ignored as well, so a blank value never replaces a
                // working format.
                if (node != null && !string.IsNullOrWhiteSpace(node.Value))
                {
                    Time.Format = node.Value;
                }

                node = nodeIn.Attributes.GetNamedItem(XmlTimeZone);
                if (node != null && !string.IsNullOrEmpty(node.Value))
                {
                    SetTimeZone(node.Value);
                    // A time zone that SetTimeZone cannot set leaves the zone empty. It is then
                    // replaced by DateUtil.GetCurrentTimeZone, and the rejected value is logged as
                    // a warning.
                    if (string.IsNullOrEmpty(TimeZone.m_TimeZone))
                    {
                        SetTimeZone(DateUtil.GetCurrentTimeZone());
                        MessageUtil.LogWarningMessage(string.Format("AlarmClient: Invalid time zone {0}", node.Value));
                    }
                }
            }
        }
        /// <summary>
        /// Saves the Time Settings to XML document
        /// </summary>
        /// <param name="doc">XML doc to which the data has to be store</param>
        /// <param name="nodeIn">node to which the data has to be saved</param>
        private void SaveTimeSettingXML(XmlDocument doc, XmlNode nodeIn)
        {
            XmlAttribute attribute;

            attribute = doc.CreateAttribute(XmlTimeZone);
            attribute.Value = m_TimeZone.m_TimeZone;
            // SetNamedItem replaces an attribute that already has the same name, so saving twice
            // to the same node overwrites the values instead of adding duplicates.
            nodeIn.Attributes.SetNamedItem(attribute);

            attribute = doc.CreateAttribute(XmlTimeFormat);
            attribute.Value = m_TimeFormat_Format;
            nodeIn.Attributes.SetNamedItem(attribute);

            attribute = doc.CreateAttribute(XmlUseNETFormat);
            // bool.ToString writes "True" or "False", which bool.Parse in LoadTimeSettings reads
            // back.
            attribute.Value = m_TimeFormat.Type.ToString();
            nodeIn.Attributes.SetNamedItem(attribute);
        }
    }
}
