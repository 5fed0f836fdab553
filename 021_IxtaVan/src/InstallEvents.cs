using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// The programs setup.xml hooks to adding or removing features, before or after the change:
    ///   mainproduct/installevents/event@type (featureadd | featureremove) @time (before | after)
    ///   @feature @program @cmdline @wait @showwait @reboot
    /// where program names an entry of mainproduct/programs (its product and component codes).
    /// Also merges the configurator command lines queued by the hooks into one run.
    /// </summary>
    public class InstallEvents
    {
        public enum InstallEventType
        {
            EventFeatureAdd,
            EventFeatureRemove,
        }

        public enum InstallEventTime
        {
            BeforeEvent,
            AfterEvent,
        }

        /// <summary>The component code of the Configurator program in the product's packages.</summary>
        public static string ConFiguratorComponentGuid = "{5C7D1E2A-0B8F-4C36-9E51-7A2D3F4B6C80}";

        private Hashtable props;
        private InstallEventType EventType;
        private InstallEventTime EventTime;

        public InstallEvents(Hashtable _props, InstallEventType _type, InstallEventTime _time)
        {
            props = _props;
            EventType = _type;
            EventTime = _time;
        }

        /// <summary>
        /// The programs hooked to this event for the features added (or removed) in this change,
        /// in setup.xml order, each once.
        /// </summary>
        public List<MsiProgramToRun> CreateProgramList()
        {
            List<MsiProgramToRun> list = new List<MsiProgramToRun>();
            XmlDocument xmlDoc = props[StateConstants.XMLDOCUMENT] as XmlDocument;
            FeatureCollection changed = props[EventType == InstallEventType.EventFeatureAdd ? StateConstants.FEATURENODESADDED : StateConstants.FEATURENODESREMOVED] as FeatureCollection;
            if (xmlDoc == null || changed == null)
                return list;
            string type = EventType == InstallEventType.EventFeatureAdd ? "featureadd" : "featureremove";
            string time = EventTime == InstallEventTime.BeforeEvent ? "before" : "after";
            List<XmlNode> used = new List<XmlNode>();
            foreach (XmlNode ev in xmlDoc.SelectNodes("mainproduct/installevents/event"))
            {
                if (Attribute(ev, "type") != type || Attribute(ev, "time") != time || used.Contains(ev))
                    continue;
                bool hooked = false;
                foreach (FeatureNode fn in changed)
                    hooked |= fn.FeatureName == Attribute(ev, "feature");
                if (!hooked)
                    continue;
                ProgramInXml program = new ProgramInXml(xmlDoc, Attribute(ev, "program"));
                if (!program.ValidEntry)
                {
                    Trace.WriteLine("Install event program " + Attribute(ev, "program") + " is not in setup.xml", TraceEventType.Warning.ToString());
                    continue;
                }
                used.Add(ev);
                list.Add(new MsiProgramToRun(Attribute(ev, "program"), program.ProductCode, program.ComponentCode, Attribute(ev, "cmdline"),
                    Attribute(ev, "wait") != "false", Attribute(ev, "showwait") == "true", Attribute(ev, "reboot") == "true"));
            }
            return list;
        }

        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute a = node.Attributes[name];
            return a == null ? "" : a.Value;
        }

        /// <summary>
        /// Merges configurator command lines joined with "&amp;&amp;" into one: the /feature= lists are
        /// joined, any other switch keeps its first value. "/action=add /feature=P:A&amp;&amp;/action=add
        /// /feature=P:B&amp;&amp;" gives "/action=add /feature=P:A,P:B".
        /// </summary>
        public static string GenerateConfiguratorCmd(string commands)
        {
            List<string> names = new List<string>();
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string command in commands.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (Match m in Regex.Matches(command, @"/(\w+)=(.*?)\s*(?=/\w+=|$)"))
                {
                    string name = m.Groups[1].Value;
                    string value = m.Groups[2].Value;
                    if (!values.ContainsKey(name))
                    {
                        names.Add(name);
                        values[name] = value;
                    }
                    else if (string.Equals(name, "feature", StringComparison.OrdinalIgnoreCase) && value.Length > 0)
                    {
                        foreach (string f in value.Split(','))
                            if (Array.IndexOf(values[name].Split(','), f) < 0)
                                values[name] += "," + f;
                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            foreach (string name in names)
                sb.Append(sb.Length > 0 ? " " : "").Append('/').Append(name).Append('=').Append(values[name]);
            return sb.ToString();
        }

        /// <summary>
        /// Keeps the merged configurator command for the run after the restart (HKCU
        /// Software\Galleto ConfiguratorCmd, which the Configurator replays) and returns the switch
        /// to start it with, without its leading "/": "InstallAction=n".
        /// </summary>
        public static string BuildandWriteConfigRebootCommandLine(string command)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Galleto"))
            {
                key.SetValue("ConfiguratorCmd", command);
            }
            Match m = Regex.Match(command, @"/(InstallAction=\S*)");
            return m.Success ? m.Groups[1].Value : "InstallAction=";
        }
    }
}
