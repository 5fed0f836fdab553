/*
 * Talks over HTTP to a Historian REST service to check the connection, find the partner server
 * name and load events, and turns the loaded events into rows of a grid DataTable. GetAlarms
 * builds an OData Events URL from the time range, the filter's OData criteria and the client mode.
 * It then fetches pages one after another, following each page's skip token until none is
 * returned. Each page arrives as gzip-compressed BSON and becomes one SlimEvent, whose header maps
 * property names to the indices used in its rows. ConvertToDataRow later reads those rows through
 * that header. Server name and port are fixed at construction and shared by every request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using ArchestrA.AlarmGrid.Common;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Log;
using ArchestrA.AlarmGrid.Common.Util;
using ElleLix.Common.Util;
using ArchestrA.AlarmGrid.Entity.Alarm;
using ArchestrA.AlarmGrid.Entity.Configuration;
using ArchestrA.AlarmGrid.UI.Grid.GridManager;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System.Web.Script.Serialization;
using ArchestrA.AlarmGrid.Common.Localization;

namespace ArchestrA.AlarmGrid.Logic.RestAccessManager
{
    public class RestClient
    {
        private string serverName;
        private string port;

        public RestClient(string restServerName)
        {
            Tuple<string, string> info = NetworkUtil.GetServerandPortFromRestServerName(restServerName);
            serverName = info.Item1;
            port = info.Item2;
        }

        /// <summary>
        /// Returns true only when the $metadata request answers HTTP 200. Windows integrated mode
        /// sends the process's default credentials, Windows account mode sends the given user,
        /// password and domain, and any other mode sends none. Any exception yields false,
        /// including the WebException that HttpWebRequest raises for error status codes. Only
        /// SqlServerMode also shows an error message.
        /// </summary>
        public bool GetConnectionStatus(SQLServerAuthenticationMode authenticationMode, string userName, string password, string domain)
        {
            try
            {
                // $metadata serves only as a reachability and credential probe; its body is never
                // read.
                HttpWebRequest req = WebRequest.Create(new Uri(string.Format("http://{0}:{1}/Historian/v1/$metadata", serverName, port))) as HttpWebRequest;
                if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    req.Credentials = CredentialCache.DefaultCredentials;
                }
                else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
                {
                    req.Credentials = new NetworkCredential(userName, password, domain);
                }
                // Sends credentials with the first request instead of waiting for an
                // authentication challenge.
                req.PreAuthenticate = true;

                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // On success the request is aborted rather than reading the response body.
                    req.Abort();
                    return true;
                }
                return false;
            }
            catch
            {
                if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
                    MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
                return false;
            }
        }

        /// <summary>
        /// Builds the query URL, then collects every page into a read-only list holding one
        /// SlimEvent per response, not one per event. statusCode comes from the page fetches. If
        /// building the URL throws, the exception is logged, statusCode becomes InProgress and null
        /// is returned. clientMode 3 asks for alarms only, 4 for events only, and other values for
        /// both.
        /// </summary>
        internal ReadOnlyCollection<SlimEvent> GetAlarms(string startTime, string endTime, Filter filter, out ConnectStatus statusCode, SQLServerAuthenticationMode authenticationMode, string domain, string userName, string password, ColumnsManager columnsManager, int clientMode)
        {
            try
            {
                string queryString = ParseFilter(startTime, endTime, filter, columnsManager, clientMode);
                ReadOnlyCollection<SlimEvent> alarms = GetAlarmsFromQuery(queryString, out statusCode, authenticationMode, domain, userName, password);
                if (alarms != null)
                {
                    return alarms;
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage(" Exception in Getting Alarms " + ex.Message);
            }
            statusCode = ConnectStatus.InProgress;
            return null;
        }

        public string GetHistorianPartner(SQLServerAuthenticationMode authenticationMode, string userName, string password, string domain)
        {
            string partnerName = string.Empty;
            Dictionary<string, object> dataCollection = null;

            try
            {
                HttpWebRequest req = WebRequest.Create(new Uri(string.Format("http://{0}:{1}/Historian/v1/SystemParameters", serverName, port))) as HttpWebRequest;
                if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    req.Credentials = CredentialCache.DefaultCredentials;
                }
                else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
                {
                    req.Credentials = new NetworkCredential(userName, password, domain);
                }
                req.PreAuthenticate = true;
                using (HttpWebResponse eventResponse = req.GetResponse() as HttpWebResponse)
                {
                    if (eventResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader sr = new StreamReader(eventResponse.GetResponseStream()))
                        {
                            JavaScriptSerializer js = new JavaScriptSerializer();
                            // Lifts the serializer's default size limit so that a long parameter
                            // list is not rejected.
                            js.MaxJsonLength = Int32.MaxValue;
                            string currentJson = sr.ReadToEnd();
                            dataCollection = (Dictionary<string, object>)js.Deserialize<Dictionary<string, object>>(currentJson);
                            // Expects an object whose value member is an array of objects, each
                            // with Name and Value members.
                            ArrayList valueArray = dataCollection["value"] as ArrayList;
                            foreach (object valObject in valueArray)
                            {
                                Dictionary<string, object> propVal = valObject as Dictionary<string, object>;
                                if (propVal.GetPropertyValue<string>("Name").ToUpperInvariant() == "HistorianPartner".ToUpperInvariant())
                                {
                                    partnerName = propVal.GetPropertyValue<string>("Value");
                                    if (!string.IsNullOrWhiteSpace(partnerName))
                                    {
                                        // The value must be an absolute URI. If parsing throws,
                                        // the catch below lets the raw value already stored in
                                        // partnerName be returned.
                                        Uri partnerUri = new Uri(partnerName);
                                        partnerName = partnerUri.Host;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
                    MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
            }
            return partnerName;
        }

        /// <summary>
        /// Returns the header index for a name, or -1 when absent. The dictionary compares keys
        /// case-sensitively.
        /// </summary>
        private static int GetPropertyNameIndex(SlimEventHeader seHeader, string propertyName)
        {
            if (!seHeader.propertyNames.ContainsKey(propertyName))
                return -1;

            return seHeader.propertyNames[propertyName];
        }

        /// <summary>
        /// The name is lower-cased before the header lookup, so it only matches header keys stored
        /// in lower case. Null comes back both when the header lacks the name and when this row has
        /// no entry at that index, so rows may be sparse. A caller cannot tell a missing value from
        /// a stored null.
        /// </summary>
        private static object GetPropertyValue(SlimEventHeader seHeader, Dictionary<int, object> currentEvent, string propertyName)
        {
            int index = GetPropertyNameIndex(seHeader, propertyName.ToLower());
            if (index == -1) return null;
            if (!currentEvent.ContainsKey(index)) return null;
            return currentEvent[index];
        }

        /// <summary>
        /// Writes only when the table has that column, so optional property columns may be absent.
        /// Assignments made directly through eventRow[...] need their column to exist, or DataRow
        /// throws.
        /// </summary>
        private static void SetColumnValue(DataRow row, string columnName, object value)
        {
            if (row.Table.Columns.Contains(columnName))
            {
                row[columnName] = value;
            }
        }

        /// <summary>
        /// Appends one DataRow to eventTable for each event dictionary in the page. Fixed grid
        /// columns such as UTCTime, State, Class, Node and Operator are written directly;
        /// same-named property columns are written only if present. Each event needs ID as a
        /// 16-byte array and a non-null Type. Otherwise the Guid constructor or ToString throws,
        /// and the remaining rows are not added.
        /// </summary>
        internal static void ConvertToDataRow(ref DataTable eventTable, TimeFormatManager tfManager, LocalizationHelper LocHelper, SlimEvent newSlimEvent)
        {
            foreach (Dictionary<int, object> dicEvents in newSlimEvent.propertyValues)
            {
                DataRow eventRow = eventTable.NewRow();
                Dictionary<int, object> currentEvent = dicEvents;

                // The ID bytes become the Guid's standard string form, stored under both Alarm_ID
                // and ID.
                string alarmID = new Guid(GetPropertyValue(newSlimEvent.header, currentEvent, "ID") as byte[]).ToString();

                SetColumnValue(eventRow, "Alarm_ID", alarmID);
                SetColumnValue(eventRow, "ID", alarmID);

                object timestamp = GetPropertyValue(newSlimEvent.header, currentEvent, "EventTime");
                if (timestamp != null)
                {
                    // The event time is normalized to UTC. A row without EventTime gets none of
                    // the time columns set in this block.
                    DateTime logTime = EventExtensions.ConvertTo<DateTime>(timestamp).ToUniversalTime();
                    if (logTime.Year < 2000)
                    {
                        // This is to deal with the initial configuration display retrieving alarms
                        // and the Fix timestamp of the terminated alarm has this default value
                        eventRow["UTCTime"] = DBNull.Value;
                    }
                    else
                    {
                        eventRow["UTCTime"] = logTime;
                    }

                    // The UTC clock value is given Kind Unspecified before it goes to
                    // GetTimeFromUTCByZone. The other timestamps below follow the same pattern.
                    logTime = DateTime.SpecifyKind(logTime, DateTimeKind.Unspecified);
                    object timeInOrigination = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_OriginationTime");

                    // Without an origination time, the event's UTC time is used, marked as Utc.
                    if (timeInOrigination == null)
                    {
                        timeInOrigination = DateTime.SpecifyKind(logTime, DateTimeKind.Utc);
                    }
                    SetColumnValue(eventRow, "EventTime", tfManager.GetTimeFromUTCByZone(logTime));
                    timestamp = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveStartTime");

                    if (timestamp != null)
                    {
                        DateTime shelveStartTimeFromHistorian = DateTime.SpecifyKind(EventExtensions.ConvertTo<DateTime>(timestamp).ToUniversalTime(), DateTimeKind.Unspecified);
                        // A shelve start equal to DateTime.MinValue is treated as none and leaves
                        // the column unset.
                        if (shelveStartTimeFromHistorian > DateTime.MinValue)
                        {
                            SetColumnValue(eventRow, "Alarm_ShelveStartTime", tfManager.GetTimeFromUTCByZone(shelveStartTimeFromHistorian));
                        }
                    }
                    // TimeLCT and TimeLCTOAT both show the event time. TimeOAT shows the
                    // origination time and is copied into Alarm_OriginationTime.
                    eventRow["TimeLCT"] = tfManager.GetTimeFromUTCByZone(logTime);
                    eventRow["TimeOAT"] = tfManager.GetTimeFromUTCByZone(DateTime.SpecifyKind(EventExtensions.ConvertTo<DateTime>(timeInOrigination).ToUniversalTime(), DateTimeKind.Unspecified));
                    SetColumnValue(eventRow, "Alarm_OriginationTime", eventRow["TimeOAT"]);
                    eventRow["TimeLCTOAT"] = tfManager.GetTimeFromUTCByZone(logTime);
                }
                timestamp = GetPropertyValue(newSlimEvent.header, currentEvent, "ReceivedTime");
                if (timestamp != null)
                {
                    DateTime receivedTimeFromHistorian = DateTime.SpecifyKind(EventExtensions.ConvertTo<DateTime>(timestamp).ToUniversalTime(), DateTimeKind.Unspecified);
                    SetColumnValue(eventRow, "ReceivedTime", tfManager.GetTimeFromUTCByZone(receivedTimeFromHistorian));
                }

                // The timestamp variable is reused for Priority, which stays unset when absent.
                timestamp = GetPropertyValue(newSlimEvent.header, currentEvent, "Priority");
                if (timestamp != null)
                    eventRow["Priority"] = Convert.ToInt32(timestamp);

                eventRow["Type"] = GetPropertyValue(newSlimEvent.header, currentEvent, "Type").ToString();

                eventRow["Provider"] = GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_System") as string;

                //isConditionRelated
                if (Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "IsAlarm")))
                {
                    // Convert.ToBoolean returns false for null, so a row without IsAlarm takes the
                    // else branch as an Event. In alarm rows the flags are stored as the text True
                    // or False, with a missing flag giving False.
                    SetColumnValue(eventRow, "Alarm_InAlarm", Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_InAlarm")).ToString());
                    SetColumnValue(eventRow, "Alarm_Acknowledged", Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Acknowledged")).ToString());

                    SetColumnValue(eventRow, "Alarm_Condition", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Condition") as string);
                    object limit = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_LimitString") as string;
                    SetColumnValue(eventRow, "Alarm_LimitString", limit);
                    // Limit receives the same text as Alarm_LimitString, or null when it is
                    // absent.
                    eventRow["Limit"] = limit;

                    string state = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_State") as string;
                    SetColumnValue(eventRow, "Alarm_State", state);

                    string stateString = "";
                    // The trimmed upper-case state is looked up as a localization key. Any failure
                    // falls back to the raw state, including a null state, which throws inside the
                    // try. Both values are then passed to GetLocalizedState.
                    try
                    {
                        stateString = StringUtil.GetLocalizationString(state.ToString().Trim().ToUpper());
                    }
                    catch
                    {
                        stateString = state;
                    }
                    eventRow["State"] = LocHelper.GetLocalizedState(state, stateString);//state

                    string alarmType = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Type") as string;
                    SetColumnValue(eventRow, "Alarm_Type", alarmType);

                    SetColumnValue(eventRow, "Alarm_TagType", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_TagType") as string);
                    eventRow["Class"] = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Class") as string;
                    SetColumnValue(eventRow, "Alarm_Class", eventRow["Class"]);//bind to property
                    SetColumnValue(eventRow, "IsAlarm", "True");
                }
                else
                {
                    // Non-alarm rows get the fixed class Event and no state, limit or condition
                    // values.
                    eventRow["Class"] = "Event";
                    SetColumnValue(eventRow, "Alarm_Class", eventRow["Class"]);//bind to property
                    SetColumnValue(eventRow, "IsAlarm", "False");
                }

                //Value
                eventRow["Value"] = GetPropertyValue(newSlimEvent.header, currentEvent, "ValueString") as string;
                SetColumnValue(eventRow, "ValueString", eventRow["Value"]);//bind to property

                //Node
                eventRow["Node"] = GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_NodeName") as string;
                SetColumnValue(eventRow, "Provider_NodeName", eventRow["Node"]);//bind to property

                eventRow["Operator"] = GetPropertyValue(newSlimEvent.header, currentEvent, "User_Name") as string;
                SetColumnValue(eventRow, "User_Name", eventRow["Operator"]);//bind to property

                eventRow["OperatorNode"] = GetPropertyValue(newSlimEvent.header, currentEvent, "User_NodeName") as string;
                SetColumnValue(eventRow, "User_NodeName", eventRow["OperatorNode"]);//bind to property

                // We either comes in as "user/domain"(OPC) or "domain\user"  we just try to split with both scenarios
                string userDomainName = GetPropertyValue(newSlimEvent.header, currentEvent, "User_Account") as string;
                SetColumnValue(eventRow, "User_Account", userDomainName);//bind to property
                if (!string.IsNullOrEmpty(userDomainName))
                {
                    string[] domainNames = userDomainName.Split(new char[] { '/', '\\' });
                    if (domainNames.Length > 0)
                    {
                        eventRow["OperatorDomain"] = domainNames[0];
                        // the firest part is domain
                        if (domainNames.Length > 1)
                        {
                            // the second part is user name
                            eventRow["OperatorFullName"] = domainNames[1];
                        }
                    }
                }
                object severity = GetPropertyValue(newSlimEvent.header, currentEvent, "Severity");
                SetColumnValue(eventRow, "Severity", severity);//bind to property
                // Convert.ToDecimal returns 0 for null, so User1 is 0 when Severity is absent,
                // while the Severity column keeps the null.
                eventRow["User1"] = Convert.ToDecimal(severity);//User1

                string eventComment = GetPropertyValue(newSlimEvent.header, currentEvent, "Comment") as string;

                // Name and Group are copied back into Source_ProcessVariable and Source_Area
                // further down.
                eventRow["Name"] = GetPropertyValue(newSlimEvent.header, currentEvent, "Source_ProcessVariable") as string;
                object alarmGroup = GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Area") as string;
                eventRow["Group"] = alarmGroup;//  InfoServer Hierarchy

                //LCID comment                
                eventRow["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(eventRow["Name"].ToString(), eventRow["Provider"].ToString(), eventRow["Group"].ToString(), (object)eventComment == null ? "" : eventComment);
                // AlarmComment holds the localized text built from Name, Provider, Group and the
                // comment, with an empty string when there is none. Comment keeps the raw text.
                SetColumnValue(eventRow, "Comment", eventComment);//bind to property


                // set all new added columns to data row to support new reason field
                SetColumnValue(eventRow, "InTouchType", GetPropertyValue(newSlimEvent.header, currentEvent, "InTouchType"));

                SetColumnValue(eventRow, "Provider_InstanceName", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_InstanceName"));

                SetColumnValue(eventRow, "Provider_SystemVersion", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_SystemVersion"));

                SetColumnValue(eventRow, "Provider_ApplicationName", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_ApplicationName"));

                SetColumnValue(eventRow, "Provider_System", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_System"));

                // we may not have any cliente information for new alarms
                SetColumnValue(eventRow, "User_Agent", GetPropertyValue(newSlimEvent.header, currentEvent, "User_Agent"));

                SetColumnValue(eventRow, "Verifier_NodeName", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_NodeName"));
                SetColumnValue(eventRow, "Verifier_Account", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Account"));
                SetColumnValue(eventRow, "Verifier_Name", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Name"));
                SetColumnValue(eventRow, "Verifier_Agent", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Agent"));

                SetColumnValue(eventRow, "Source_ProcessVariable", eventRow["Name"]);
                SetColumnValue(eventRow, "Source_Units", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Units"));
                SetColumnValue(eventRow, "Source_ConditionVariable", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_ConditionVariable"));
                SetColumnValue(eventRow, "Source_Object", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Object"));
                SetColumnValue(eventRow, "Source_HierarchicalObject", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_HierarchicalObject"));
                SetColumnValue(eventRow, "Source_Area", eventRow["Group"]);
                SetColumnValue(eventRow, "Source_HierarchicalArea", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_HierarchicalArea"));
                SetColumnValue(eventRow, "Source_Engine", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Engine"));
                SetColumnValue(eventRow, "Source_Platform", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Platform"));

                //Alarm Duration
                object durObject = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_DurationMs");
                // The duration is formatted only when it is positive and the State text equals
                // UNACK_RTN or ACK_RTN. Otherwise AlarmDuration and Alarm_DurationMs stay unset.
                if (durObject != null)
                {
                    long lDuration = Convert.ToInt64(durObject);
                    if (lDuration > 0)
                    {   
                        // terminated alarm
                        if (eventRow["State"].Equals(AlarmState.UNACK_RTN.ToString()) || eventRow["State"].Equals(AlarmState.ACK_RTN.ToString()))
                        {
                            eventRow["AlarmDuration"] = DateUtil.ConvertMSToTimeFormat(lDuration.ToString());
                            SetColumnValue(eventRow, "Alarm_DurationMs", durObject.ToString());
                        }
                    }
                }

                object unAckDur = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_UnAckDurationMs");
                // The unacknowledged duration is shown only when it is positive and the State text
                // equals ACK_ALM.
                if (unAckDur != null)
                {
                    long ltmp = Convert.ToInt64(unAckDur);
                    if (ltmp > 0)
                    {
                        // unacked alarm
                        if (eventRow["State"].Equals(AlarmState.ACK_ALM.ToString()))
                        {
                            eventRow["UnAckDuration"] = DateUtil.ConvertMSToTimeFormat(ltmp.ToString());
                            SetColumnValue(eventRow, "Alarm_UnAckDurationMs", unAckDur.ToString());
                        }
                    }
                }
                // Missing silenced or shelved flags are stored as false.
                SetColumnValue(eventRow, "Alarm_IsSilenced", Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsSilenced")));
                SetColumnValue(eventRow, "Alarm_IsShelved", Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsShelved")));
                SetColumnValue(eventRow, "Alarm_ShelveReason", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveReason"));
                // Stores the raw millisecond text plus a copy formatted by
                // DateUtil.ConvertMSToTimeFormat.
                timestamp = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveDurationMs");
                if (timestamp != null)
                {
                    string duration = timestamp.ToString();
                    SetColumnValue(eventRow, "Alarm_ShelveDurationMs", duration);
                    string shelveDuration = DateUtil.ConvertMSToTimeFormat(duration);
                    SetColumnValue(eventRow, "ShelveDuration", shelveDuration);//bind to property
                }
                // The Bak columns keep the loaded State, Class, Type and Comment values. Reading
                // eventRow["Comment"] here needs a Comment column in the table.
                eventRow["StateBak"] = eventRow["State"];
                eventRow["ClassBak"] = eventRow["Class"];
                eventRow["TypeBak"] = eventRow["Type"];
                eventRow["AlarmCommentBak"] = eventRow["Comment"];
                eventTable.Rows.Add(eventRow);
            }
        }

        /// <summary>
        /// Logs the URL at trace level and gathers every page into one list. The list is still
        /// returned, possibly empty, when the first request fails.
        /// </summary>
        private static ReadOnlyCollection<SlimEvent> GetAlarmsFromQuery(string requestString, out ConnectStatus statusCode, SQLServerAuthenticationMode authenticationMode, string domain, string userName, string password)
        {
            MessageUtil.LogTraceMessage(requestString);
            List<SlimEvent> newEvents = new List<SlimEvent>();
            GetAllAlarmFromQuery(requestString, "", out statusCode, authenticationMode, domain, userName, password, ref newEvents);
            return newEvents.AsReadOnly();
        }

        /// <summary>
        /// Fetches one page and recurses for the next. nextLink is appended to the unchanged base
        /// URL, so each call requests requestString plus &amp;$skiptoken=token and tokens never
        /// stack. statusCode starts as NotConnected and every deeper call overwrites it, so the
        /// caller sees the status of the last page attempted. An exception is logged and ends the
        /// chain, keeping the pages already added to newEvents.
        /// </summary>
        private static void GetAllAlarmFromQuery(string requestString, string nextLink, out ConnectStatus statusCode, SQLServerAuthenticationMode authenticationMode, string domain, string userName, string password, ref List<SlimEvent> newEvents)
        {
            statusCode = ConnectStatus.NotConnected;
            try
            {
                string completeRequestString = requestString;
                if (!string.IsNullOrEmpty(nextLink))
                {
                    completeRequestString = requestString + nextLink;
                }
                WebRequest request = WebRequest.Create(new Uri(completeRequestString));


                if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    request.Credentials = CredentialCache.DefaultCredentials;
                }
                else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
                {
                    request.Credentials = new NetworkCredential(userName, password, domain);
                }
                else
                {
                    // In any other mode an error message is shown, but the request is still sent
                    // without credentials.
                    MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
                }
                request.PreAuthenticate = true;

                nextLink = "";
                ParseWebResponse(ref statusCode, newEvents, request, out nextLink);
                if (!string.IsNullOrEmpty(nextLink))
                {
                    // Example: a page whose header skipToken is abc leads to a request for
                    // requestString followed by &$skiptoken=abc.
                    MessageUtil.LogCustom(m_logFlagRESTQuery, "ODATA Uri skipTokenLink " + requestString + "&$skiptoken=" + nextLink);
                    GetAllAlarmFromQuery(requestString, "&$skiptoken=" + nextLink, out statusCode, authenticationMode, domain, userName, password, ref newEvents);
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage(" Exception in Getting Alarms from Query " + ex.Message);
            }
        }

        /// <summary>
        /// Reads one response as gzip-compressed BSON and deserializes it into one SlimEvent
        /// appended to newEvents. statusCode becomes Connected only on HTTP 200. For other statuses
        /// it stays as passed and nextLink stays empty, which ends paging. A non-empty header
        /// skipToken is handed back as nextLink.
        /// </summary>
        private static void ParseWebResponse(ref ConnectStatus statusCode, List<SlimEvent> newEvents, WebRequest req, out string nextLink)
        {
            nextLink = string.Empty;
            using (HttpWebResponse eventResponse = req.GetResponse() as HttpWebResponse)
            {
                if (eventResponse.StatusCode == HttpStatusCode.OK)
                {
                    statusCode = ConnectStatus.Connected;
                    using (GZipStream uncompressedStream = new GZipStream(eventResponse.GetResponseStream(), CompressionMode.Decompress))
                    using (BsonReader readerBson = new BsonReader(uncompressedStream))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        SlimEvent currentEvent = serializer.Deserialize<SlimEvent>(readerBson);
                        // Logs the header's Count under the Rest Query flag.
                        MessageUtil.LogCustom(m_logFlagRESTQuery, "Received Alarms" + currentEvent.header.Count);
                        newEvents.Add(currentEvent);
                        if (!string.IsNullOrEmpty(currentEvent.header.skipToken))
                            nextLink = currentEvent.header.skipToken;
                        req.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// To intercept od alarms and events
        /// True mean alarm
        /// False mean events
        /// </summary>
        /// <param name="clientMode"></param>
        /// <returns>Filter string</returns>
        private string GetTypeOfAlarms(int clientMode)
        {
            // Any mode other than 3 or 4 adds no clause, so both alarms and events are returned.
            switch (clientMode)
            {
                case 3:
                    return " and IsAlarm eq true";
                case 4:
                    return " and IsAlarm eq false";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts quoted text of the form 'D HH:MM:SS.fff M' to milliseconds. The first
        /// space-separated field is days, and the second gives hours, minutes and whole seconds,
        /// with its fraction after the dot ignored. The third field is added as milliseconds.
        /// Example: '1 02:03:04.500 250' gives 86400000 + 7200000 + 180000 + 4000 + 250 = 93784250.
        /// Missing fields throw IndexOutOfRangeException, and non-numeric ones throw
        /// FormatException.
        /// </summary>
        public static int ConvertTimeSpanToMs(string timeFormat)
        {
            timeFormat = timeFormat.Trim('\'');
            int days = Convert.ToInt32(timeFormat.Split(' ')[0]) * 24 * 60 * 60 * 1000;
            int hours = Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[0]) * 60 * 60 * 1000;
            int minutes = Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[1]) * 60 * 1000;
            int seconds = Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[2].Split('.')[0]) * 1000;
            int ms = Convert.ToInt32((timeFormat.Split(' ')[2]));
            return days + hours + minutes + seconds + ms;
        }

        /// <summary>
        /// Builds the Events URL in slimevent format with $top of 100000 and an EventTime window
        /// that excludes both ends (gt start, lt end). The client-mode clause comes before the
        /// filter's OData criteria, which are appended with "and" only when non-empty. Example:
        /// clientMode 3 with criteria Priority lt 100 ends with "and IsAlarm eq true and Priority
        /// lt 100".
        /// </summary>
        private string ParseFilter(string startTime, string endTime, Filter filter, ColumnsManager columnsManager, int clientMode)
        {
            string queryString;
            string queryFilter = filter.ODATAFilterCriteria;

            if (!string.IsNullOrEmpty(queryFilter))
            {
                queryString = string.Format("http://{0}:{1}/Historian/v1/Events?$format=slimevent&$top={2}&$filter=EventTime gt datetimeoffset'{3}' and EventTime lt datetimeoffset'{4}' {6} and {5}",
                                            serverName, port, 100000, startTime, endTime, queryFilter, GetTypeOfAlarms(clientMode));
            }
            else
            {
                queryString = string.Format("http://{0}:{1}/Historian/v1/Events?$format=slimevent&$top={2}&$filter=EventTime gt datetimeoffset'{3}' and EventTime lt datetimeoffset'{4}' {5}",
                                             serverName, port, 100000, startTime, endTime, GetTypeOfAlarms(clientMode));
            }
            MessageUtil.LogCustom(m_logFlagRESTQuery, "ODATA Uri " + queryString);
            return queryString;
        }

        // custom logging flag for REST query data
        private static int m_logFlagRESTQuery = Logger.GetLog().LogRegisterCustomFlag("Rest Query");
    }
}
