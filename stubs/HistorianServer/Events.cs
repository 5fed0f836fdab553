// Stands in for the historian's v1 REST service that the alarm grid reads historical events from:
// /Historian/v1/$metadata (the entity sets and the event properties of the data file, as EDMX),
// /Historian/v1/SystemParameters (JSON, with the partner server) and
// /Historian/v1/Events?$format=slimevent: the data file's "Events" that pass the $filter, at most $top of
// them, in pages of the server's page size, each page a gzip-compressed BSON document
// { header: { Count, skipToken, propertyNames: { lower-case name: index } }, propertyValues: [ { "index": value } ] }.
// A page that is not the last carries the skipToken that the next request sends back as $skiptoken.
// "ID" goes out as 16 bytes, properties whose name ends in "Time" as BSON date-times, the rest as in the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace HistorianServer
{
    static class Events
    {
        public static byte[] Answer(string resource, Dictionary<string, string> options, JObject data, int pageSize, string baseUrl, out string contentType)
        {
            var events = ((JArray)data["Events"] ?? new JArray()).Cast<JObject>().ToList();
            switch (resource)
            {
                case "$metadata":
                    contentType = "application/xml";
                    return Encoding.UTF8.GetBytes(Metadata(events));
                case "SystemParameters":
                    contentType = "application/json; odata.metadata=minimal";
                    var parameters = new JObject { ["@odata.context"] = baseUrl + "$metadata#SystemParameters", ["value"] = data["SystemParameters"] ?? new JArray() };
                    return Encoding.UTF8.GetBytes(parameters.ToString(Newtonsoft.Json.Formatting.None));
                case "Events":
                    break;
                default:
                    throw new HttpStatus(404, "No resource at '" + resource + "'.");
            }
            string text;
            if (!options.TryGetValue("$format", out text) || !text.Equals("slimevent", StringComparison.OrdinalIgnoreCase))
                throw new HttpStatus(400, "Events are served in the slimevent format only.");
            if (options.TryGetValue("$filter", out text))
            {
                var filter = Filter.Parse(text, true);
                events = events.Where(e => (bool)filter.Evaluate(e)).ToList();
            }
            if (options.TryGetValue("$top", out text))
                events = events.Take(int.Parse(text, CultureInfo.InvariantCulture)).ToList();
            int from = options.TryGetValue("$skiptoken", out text) ? int.Parse(text, CultureInfo.InvariantCulture) : 0;
            var page = events.Skip(from).Take(pageSize).ToList();
            string skipToken = from + pageSize < events.Count ? (from + pageSize).ToString(CultureInfo.InvariantCulture) : null;
            contentType = "application/octet-stream";
            return SlimEventPage(page, skipToken);
        }

        static byte[] SlimEventPage(List<JObject> page, string skipToken)
        {
            var names = new List<string>();
            foreach (var e in page)
                foreach (var p in e.Properties())
                    if (!names.Contains(p.Name))
                        names.Add(p.Name);
            var memory = new MemoryStream();
            using (var zip = new GZipStream(memory, CompressionMode.Compress))
            using (var writer = new BsonDataWriter(zip))
            {
                writer.WriteStartObject();
                writer.WritePropertyName("header");
                writer.WriteStartObject();
                writer.WritePropertyName("Count");
                writer.WriteValue(page.Count);
                writer.WritePropertyName("skipToken");
                writer.WriteValue(skipToken);
                writer.WritePropertyName("propertyNames");
                writer.WriteStartObject();
                for (int i = 0; i < names.Count; i++)
                {
                    writer.WritePropertyName(names[i].ToLowerInvariant());
                    writer.WriteValue(i);
                }
                writer.WriteEndObject();
                writer.WriteEndObject();
                writer.WritePropertyName("propertyValues");
                writer.WriteStartArray();
                foreach (var e in page)
                {
                    writer.WriteStartObject();
                    foreach (var p in e.Properties())
                    {
                        writer.WritePropertyName(names.IndexOf(p.Name).ToString(CultureInfo.InvariantCulture));
                        if (p.Name == "ID")
                            writer.WriteValue(Guid.Parse((string)p.Value).ToByteArray());
                        else if (p.Name.EndsWith("Time", StringComparison.Ordinal) && p.Value.Type == JTokenType.String)
                            writer.WriteValue(Filter.ToTime((string)p.Value).UtcDateTime);
                        else
                            p.Value.WriteTo(writer);
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            return memory.ToArray();
        }

        static string EdmType(JProperty p)
        {
            if (p.Name == "ID") return "Edm.Guid";
            if (p.Name.EndsWith("Time", StringComparison.Ordinal)) return "Edm.DateTimeOffset";
            switch (p.Value.Type)
            {
                case JTokenType.Integer: return "Edm.Int64";
                case JTokenType.Float: return "Edm.Double";
                case JTokenType.Boolean: return "Edm.Boolean";
                default: return "Edm.String";
            }
        }

        static string Metadata(List<JObject> events)
        {
            var properties = events.SelectMany(e => e.Properties()).GroupBy(p => p.Name).Select(g => g.First());
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices>" +
                "<Schema Namespace=\"Historian\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">" +
                "<EntityType Name=\"Event\"><Key><PropertyRef Name=\"ID\" /></Key>" +
                string.Concat(properties.Select(p => "<Property Name=\"" + p.Name + "\" Type=\"" + EdmType(p) + "\" />")) +
                "</EntityType><EntityType Name=\"SystemParameter\"><Key><PropertyRef Name=\"Name\" /></Key>" +
                "<Property Name=\"Name\" Type=\"Edm.String\" /><Property Name=\"Value\" Type=\"Edm.String\" /></EntityType>" +
                "<EntityContainer Name=\"Historian\"><EntitySet Name=\"Events\" EntityType=\"Historian.Event\" />" +
                "<EntitySet Name=\"SystemParameters\" EntityType=\"Historian.SystemParameter\" /></EntityContainer>" +
                "</Schema></edmx:DataServices></edmx:Edmx>";
        }
    }
}
