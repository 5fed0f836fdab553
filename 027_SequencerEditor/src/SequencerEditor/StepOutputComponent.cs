/*
 * Holds a step's output assignments as name/value pairs in a CollectionBase list. Names are
 * matched without regard to case. AddOrUpdate overwrites the first match or appends a pair, Rename
 * changes every match, and Remove deletes every match.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace SequencerEditor
{
    public class OutVal
    {
        public string m_name;
        public string m_value;
        public OutVal(string name, string val)
        {
            m_name = name;
            m_value = val;
        }
    }

    public class OutValCollection : System.Collections.CollectionBase
    {
        public OutValCollection()
        {
        }

        /// <summary>
        /// Appends without checking for an existing name, unlike AddOrUpdate.
        /// </summary>
        public void Add(OutVal ov)
        {
            this.List.Add(ov);
        }

        public void AddOrUpdate(string outputname, string outputvalue)
        {
            foreach(OutVal nameval in this.List)
            {
                // For example, AddOrUpdate("VALVE1", "1") on a stored "Valve1" changes only the
                // value and keeps the stored casing.
                if(String.Compare(nameval.m_name, outputname, true) == 0)
                {
                    nameval.m_value = outputvalue;
                    return;
                }
            }
            OutVal ov = new OutVal(outputname, outputvalue);
            this.Add(ov);
        }

        public void Rename(string oldname, string newname)
        {
            foreach(OutVal nameval in this.List)
            {
                if(String.Compare(nameval.m_name, oldname, true) == 0)
                {
                    nameval.m_name = newname;
                }
            }
        }

        public void Remove(string name)
        {
            bool needrecheck;
            // Each pass removes one match, then restarts, because changing the list during foreach
            // invalidates the enumerator. With two matches this takes three passes.
            do
            {
                needrecheck = false;
                foreach(OutVal nameval in this.List)
                {
                    if(String.Compare(nameval.m_name, name, true) == 0)
                    {
                        this.List.Remove(nameval);
                        needrecheck = true;
                        break;
                    }
                }
            }while(needrecheck);
        }
    }
}
