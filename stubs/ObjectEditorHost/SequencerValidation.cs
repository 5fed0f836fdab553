// Stands in for the sequencer object's own validation, which the configuration environment runs when
// an editor writes _PrgStepProgramValidate: it checks the step program and aliases the host holds and
// gives one line per error for _ErrorList ("" when there is none).
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ObjectEditorHost
{
    public static class SequencerValidation
    {
        public static string Validate(ObjectFile obj)
        {
            StringBuilder errors = new StringBuilder();
            HashSet<string> aliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement alias in Select(obj.Value("PrgAliasConfig"), "SEQ_PRG/ALIASES/ALIAS"))
            {
                aliases.Add(alias.GetAttribute("name"));
                string attr = alias.GetAttribute("attr");
                if (attr == "" || attr == "---.---")
                    errors.AppendLine("Alias '" + alias.GetAttribute("name") + "' has no attribute reference.");
            }

            XmlNodeList steps = Select(obj.Value("PrgStepProgram"), "SEQ_PRG/STEPS/STEP");
            HashSet<string> stepNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement step in steps)
                stepNames.Add(step.GetAttribute("name"));
            foreach (XmlElement step in steps)
            {
                string name = step.GetAttribute("name");
                foreach (string condition in new string[] { "stepcondition", "jumpcondition" })
                {
                    string c = step.GetAttribute(condition);
                    if (c.Length > 16 && !aliases.Contains(c.Substring(16)))
                        errors.AppendLine("Step '" + name + "': trigger '" + c.Substring(16) + "' is not an alias.");
                }
                foreach (XmlElement output in step.SelectNodes("ONENTRY/OUT|ONEXIT/OUT"))
                    if (!aliases.Contains(output.GetAttribute("name")))
                        errors.AppendLine("Step '" + name + "': output '" + output.GetAttribute("name") + "' is not an alias.");
                string jump = step.GetAttribute("jumptostepname");
                if (jump != "" && !stepNames.Contains(jump))
                    errors.AppendLine("Step '" + name + "': jump to step '" + jump + "' does not exist.");
            }
            XmlNodeList program = Select(obj.Value("PrgStepProgram"), "SEQ_PRG/STEPS");
            if (program.Count > 0)
                foreach (string which in new string[] { "StepInitial", "StepFinal" })
                {
                    string s = ((XmlElement)program[0]).GetAttribute(which);
                    if (s != "" && !stepNames.Contains(s))
                        errors.AppendLine(which + " step '" + s + "' does not exist.");
                }
            return errors.ToString();
        }

        private static XmlNodeList Select(string xml, string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml == "" ? "<SEQ_PRG/>" : xml);
            return doc.SelectNodes(path);
        }
    }
}
