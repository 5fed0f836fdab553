// Stand-in for the runtime platform's site of a hosted object: the object's tag name, its attributes
// (by reference, through the supervisory connection), and its status arrays. Reads and writes may come
// from any thread (connection callbacks, finalizers): the tables are locked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ArchestrA;
using ArchestrA.Core;
using ArchestrA.MessageExchange;

namespace RuntimeHost
{
    class Site : IPrimitiveRuntimeSite2, IMxConnectionAccess, IMxSupervisoryConnection
    {
        const short Good = (short)DataQuality.Good;
        // Type names of the settings file and of "write", by MxDataType value.
        static readonly string[] TypeNames = { "Empty", "Boolean", "Integer", "Float", "Double", "String", "Time", "ElapsedTime" };

        class Attribute
        {
            public MxValue Value;
            public short Quality;
        }

        public string Tagname = "Object_001";
        readonly Dictionary<string, Attribute> attributes = new Dictionary<string, Attribute>();
        readonly Dictionary<int, string> references = new Dictionary<int, string>();
        readonly SortedDictionary<string, MxStatus> statusItems = new SortedDictionary<string, MxStatus>();
        int nextId = 1;

        /// <summary>Reads the settings file: "tagname Name", then one attribute a line: "me.Attribute Type value".</summary>
        public void Load(string file)
        {
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line == "" || line.StartsWith("#"))
                    continue;
                string[] word = line.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (word[0] == "tagname")
                    Tagname = word[1];
                else
                    Write(word[0], word[1], word.Length > 2 ? word[2] : "");
            }
        }

        string Name(string reference, string context)
        {
            return reference.StartsWith("me.") ? context + reference.Substring(2) : reference;
        }

        /// <summary>Writes an attribute as the user or the configuration gives it: its type and its value as text.</summary>
        public void Write(string reference, string type, string text)
        {
            MxValue v = new MxValue();
            switch (Array.IndexOf(TypeNames, type))
            {
                case 0: v.Empty(); break;
                case 1: v.PutBoolean(bool.Parse(text)); break;
                case 2: v.PutInteger(int.Parse(text, CultureInfo.InvariantCulture)); break;
                case 3: v.PutFloat(float.Parse(text, CultureInfo.InvariantCulture)); break;
                case 4: v.PutDouble(double.Parse(text, CultureInfo.InvariantCulture)); break;
                case 5: v.PutString(text); break;
                case 6:
                    long fileTime = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToFileTimeUtc();
                    VBFILETIME ft;
                    ft.HighDateTime = (int)(fileTime >> 32);
                    ft.LowDateTime = (int)(fileTime & 0xffffffff);
                    v.PutTime(ref ft);
                    break;
                case 7:
                    long ticks = TimeSpan.Parse(text, CultureInfo.InvariantCulture).Ticks;
                    VB_LARGE_INTEGER i;
                    i.HighPart = (int)(ticks >> 32);
                    i.LowPart = (int)(ticks & 0xffffffff);
                    v.PutElapsedTime(ref i);
                    break;
                default: throw new ArgumentException("Unknown type '" + type + "' (" + string.Join(", ", TypeNames) + ")");
            }
            lock (attributes)
                attributes[Name(reference, Tagname)] = new Attribute { Value = v, Quality = Good };
        }

        /// <summary>The attribute's value as text, or null while nothing holds it.</summary>
        public string Read(string reference)
        {
            lock (attributes)
            {
                Attribute a;
                return attributes.TryGetValue(Name(reference, Tagname), out a) ? a.Value.GetString() : null;
            }
        }

        public void Print(TextWriter output)
        {
            lock (attributes)
            {
                List<string> names = new List<string>(attributes.Keys);
                names.Sort(StringComparer.Ordinal);
                foreach (string name in names)
                {
                    Attribute a = attributes[name];
                    int type = (int)a.Value.GetDataType();
                    output.WriteLine("{0} = {1} ({2}, quality 0x{3:X2})", name, a.Value.GetString(),
                        type >= 0 && type < TypeNames.Length ? TypeNames[type] : type.ToString(), a.Quality);
                }
                foreach (KeyValuePair<string, MxStatus> item in statusItems)
                    output.WriteLine("status {0} = {1}", item.Key, item.Value.Category);
            }
        }

        public void GetAttribute(ref AttributeHandle handle, MxValue value)
        {
            if (handle.shPrimitiveId == 2 && handle.shAttributeId == 100 && handle.shPropertyId == 10)
                value.PutString(Tagname);
            else
                value.Empty();
        }

        public void PutMxStatusArrayItem(short attributeId, int index, MxStatus status)
        {
            lock (attributes)
                statusItems[attributeId + "[" + index.ToString("D3") + "]"] = status;
        }

        public MxStatus GetMxStatusArrayItem(short attributeId, int index)
        {
            MxStatus status;
            lock (attributes)
                statusItems.TryGetValue(attributeId + "[" + index.ToString("D3") + "]", out status);
            return status;
        }

        public void GetMxConnection(out object connection)
        {
            connection = this;
        }

        public int SupervisoryRegisterReference(MxReference reference, bool activateOnly, bool writeStatusToElement, string statusElementReference)
        {
            lock (attributes)
            {
                references.Add(nextId, Name(reference.FullReferenceString, reference.Context));
                return nextId++;
            }
        }

        public void SupervisoryUnregisterReference(int id)
        {
            lock (attributes)
                references.Remove(id);
        }

        public IMxValue SupervisoryGetAttribute(int id, out short quality, out MxStatus status)
        {
            lock (attributes)
            {
                string name;
                Attribute a;
                status = new MxStatus();
                quality = 0;
                if (!references.TryGetValue(id, out name) || !attributes.TryGetValue(name, out a))
                {
                    status.Category = MxStatusCategory.MxCategoryNotInitialized;
                    return new MxValue();
                }
                status.Category = MxStatusCategory.MxCategoryOperational;
                quality = a.Quality;
                return a.Value;
            }
        }

        public void SupervisorySetAttribute(int id, MxValue value, out MxStatus status)
        {
            lock (attributes)
            {
                string name;
                status = new MxStatus();
                if (!references.TryGetValue(id, out name))
                {
                    status.Category = MxStatusCategory.MxCategoryNotInitialized;
                    return;
                }
                attributes[name] = new Attribute { Value = value, Quality = Good };
                status.Category = MxStatusCategory.MxCategoryOperational;
            }
        }
    }
}
