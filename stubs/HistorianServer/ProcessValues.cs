// Stands in for the historian's retrieval behind the REST ProcessValues set: from the stored values of
// the data file it computes the rows for the tags and the time range that the $filter names
// ("FQN eq '…' and DateTime ge … and DateTime le …") in the retrieval mode of the RetrievalMode option:
// Full (every stored value), Delta (changes, thinned by TimeDeadband in ms or ValueDeadband in percent of
// the tag's range), Cyclic (the last stored value at each cycle) and Interpolated (linear between stored
// values for analog tags whose interpolation is not Stairstep, else the last value). Cycles are
// Resolution ms apart, else 100 cycles over the range. One history version is stored; Version is not used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace HistorianServer
{
    static class ProcessValues
    {
        class Stored
        {
            public DateTimeOffset Time;
            public JToken Value;
            public int Quality;
        }

        public static List<JObject> Compute(JObject data, Dictionary<string, string> options)
        {
            string text;
            if (!options.TryGetValue("$filter", out text))
                throw new HttpStatus(400, "ProcessValues needs a $filter with the tag and the time range.");
            var names = new List<string>();
            DateTimeOffset? start = null, end = null;
            Collect(Filter.Parse(text), names, ref start, ref end);
            if (start == null || end == null)
                throw new HttpStatus(400, "ProcessValues needs a time range (DateTime ge … and DateTime le …).");
            var mode = options.TryGetValue("RetrievalMode", out text) ? text : "Delta";

            var rows = new List<JObject>();
            foreach (var tag in Program.Tags().Where(t => names.Count == 0 || names.Contains((string)t["FQN"])))
            {
                var name = (string)tag["FQN"];
                var values = ((JArray)data["Values"]?[name] ?? new JArray())
                    .Select(v => new Stored { Time = Filter.ToTime((string)v[0]), Value = v[1], Quality = v.Count() > 2 ? (int)v[2] : 192 })
                    .OrderBy(v => v.Time).ToList();
                switch (mode)
                {
                    case "Full":
                        rows.AddRange(values.Where(v => v.Time >= start && v.Time <= end).Select(v => Row(name, v.Time, v)));
                        break;
                    case "Delta":
                        rows.AddRange(Delta(tag, values.Where(v => v.Time >= start && v.Time <= end), options).Select(v => Row(name, v.Time, v)));
                        break;
                    case "Cyclic":
                    case "Interpolated":
                        bool linear = mode == "Interpolated" && (string)tag["TagType"] == "Analog" && (string)tag["InterpolationType"] != "Stairstep";
                        foreach (var time in Cycles(start.Value, end.Value, options))
                            rows.Add(linear ? Interpolate(name, time, values) : Row(name, time, values.LastOrDefault(v => v.Time <= time)));
                        break;
                    default:
                        throw new HttpStatus(400, "The retrieval mode '" + mode + "' is not supported by this server.");
                }
            }
            return rows;
        }

        // The tag names and the time range of the $filter's top-level "and" conditions.
        static void Collect(Node node, List<string> names, ref DateTimeOffset? start, ref DateTimeOffset? end)
        {
            if (node.Kind != "op")
                return;
            if (node.Name == "and")
            {
                Collect(node.Args[0], names, ref start, ref end);
                Collect(node.Args[1], names, ref start, ref end);
                return;
            }
            if (node.Args.Count != 2 || node.Args[0].Kind != "property" || node.Args[1].Kind != "literal")
                return;
            var value = node.Args[1].Value;
            if (node.Args[0].Name == "FQN" && node.Name == "eq")
                names.Add((string)value);
            else if (node.Args[0].Name == "DateTime" && (node.Name == "ge" || node.Name == "gt"))
                start = Filter.ToTime(value);
            else if (node.Args[0].Name == "DateTime" && (node.Name == "le" || node.Name == "lt"))
                end = Filter.ToTime(value);
        }

        static IEnumerable<Stored> Delta(JObject tag, IEnumerable<Stored> values, Dictionary<string, string> options)
        {
            string text;
            double timeDeadband = options.TryGetValue("TimeDeadband", out text) ? double.Parse(text, CultureInfo.InvariantCulture) : 0;
            double valueDeadband = options.TryGetValue("ValueDeadband", out text) ? double.Parse(text, CultureInfo.InvariantCulture) : 0;
            double range = Math.Abs((double?)tag["EngUnitMax"] - (double?)tag["EngUnitMin"] ?? 0);
            Stored last = null;
            foreach (var v in values)
            {
                if (last != null)
                {
                    if (JToken.DeepEquals(v.Value, last.Value) && v.Quality == last.Quality)
                        continue;
                    if ((v.Time - last.Time).TotalMilliseconds < timeDeadband)
                        continue;
                    if (valueDeadband > 0 && IsNumber(v.Value) && IsNumber(last.Value)
                        && Math.Abs((double)v.Value - (double)last.Value) <= valueDeadband / 100 * range)
                        continue;
                }
                last = v;
                yield return v;
            }
        }

        static IEnumerable<DateTimeOffset> Cycles(DateTimeOffset start, DateTimeOffset end, Dictionary<string, string> options)
        {
            string text;
            double resolution = options.TryGetValue("Resolution", out text)
                ? double.Parse(text, CultureInfo.InvariantCulture)
                : (end - start).TotalMilliseconds / 99;
            if (resolution <= 0)
                throw new HttpStatus(400, "The resolution must be more than 0 ms.");
            for (int i = 0; start.AddMilliseconds(i * resolution) <= end; i++)
                yield return start.AddMilliseconds(i * resolution);
        }

        static JObject Interpolate(string name, DateTimeOffset time, List<Stored> values)
        {
            var before = values.LastOrDefault(v => v.Time <= time);
            var after = values.FirstOrDefault(v => v.Time > time);
            if (before == null || after == null || before.Time == time || !IsNumber(before.Value) || !IsNumber(after.Value))
                return Row(name, time, before);
            double share = (time - before.Time).TotalMilliseconds / (after.Time - before.Time).TotalMilliseconds;
            double value = (double)before.Value + share * ((double)after.Value - (double)before.Value);
            return Row(name, time, new Stored { Value = value, Quality = Math.Min(before.Quality, after.Quality) });
        }

        static bool IsNumber(JToken token)
        {
            return token != null && (token.Type == JTokenType.Float || token.Type == JTokenType.Integer);
        }

        // One ProcessValue; a time with no stored value before it gives no value and quality 0.
        static JObject Row(string name, DateTimeOffset time, Stored v)
        {
            double? number = null;
            if (v != null && IsNumber(v.Value))
                number = (double)v.Value;
            return new JObject
            {
                ["DateTime"] = new JValue(time.ToUniversalTime()),
                ["FQN"] = name,
                ["Value"] = number,
                ["Text"] = v == null || v.Value.Type == JTokenType.Null ? null : number.HasValue ? number.Value.ToString(CultureInfo.InvariantCulture) : (string)v.Value,
                ["OpcQuality"] = v == null ? 0 : v.Quality,
            };
        }
    }
}
