// Stands in for the historian's REST service that the historian client reads on premises: an
// HttpListener on localhost answering OData v4 JSON under /Historian/v2/ for Tags, TagGroups (with a
// group's Tags and Groups by key), ProcessValues and SystemParameters, and under /Historian/v1/ the
// $metadata, SystemParameters and Events (slimevent pages, Events.cs) the alarm grid reads, from the data file it is given.
// Usage: HistorianServer port datafile [pagesize]. Data file format: see Sample.json and the README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HistorianServer
{
    static class Program
    {
        const string Root = "/Historian/v2/";
        const string RootV1 = "/Historian/v1/";
        static JObject data;
        static int pageSize = 100;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: HistorianServer port datafile [pagesize]");
                return 2;
            }
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            using (var reader = new JsonTextReader(File.OpenText(args[1])) { DateParseHandling = DateParseHandling.None })
                data = JObject.Load(reader);
            if (args.Length > 2)
                pageSize = int.Parse(args[2], CultureInfo.InvariantCulture);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://localhost:" + port + Root + " (page size " + pageSize + ")");
            while (true)
            {
                var context = listener.GetContext();
                int status = 200;
                JObject answer = null;
                byte[] bytes = null;
                string contentType = "application/json; odata.metadata=minimal";
                try
                {
                    string path;
                    var options = Options(context.Request.RawUrl, out path);
                    if (path.StartsWith(RootV1, StringComparison.OrdinalIgnoreCase))
                        bytes = Events.Answer(path.Substring(RootV1.Length), options, data, pageSize, "http://" + context.Request.Url.Authority + RootV1, out contentType);
                    else
                        answer = Answer(context.Request, path, options);
                }
                catch (HttpStatus ex)
                {
                    status = ex.Status;
                    answer = new JObject { ["error"] = new JObject { ["code"] = status.ToString(CultureInfo.InvariantCulture), ["message"] = ex.Message } };
                }
                catch (Exception ex)
                {
                    status = ex is FormatException ? 400 : 500;
                    answer = new JObject { ["error"] = new JObject { ["code"] = status.ToString(CultureInfo.InvariantCulture), ["message"] = ex.Message } };
                }
                Console.WriteLine(status + " " + context.Request.RawUrl);
                if (answer != null)
                {
                    bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                    contentType = "application/json; odata.metadata=minimal";
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static Dictionary<string, string> Options(string raw, out string path)
        {
            int q = raw.IndexOf('?');
            path = q < 0 ? raw : raw.Substring(0, q);
            var options = new Dictionary<string, string>();
            if (q >= 0)
                foreach (var pair in raw.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    var name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    options[name] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            return options;
        }

        static JObject Answer(HttpListenerRequest request, string path, Dictionary<string, string> options)
        {
            if (!path.StartsWith(Root, StringComparison.OrdinalIgnoreCase))
                throw new HttpStatus(404, "No resource at '" + path + "'.");
            var resource = path.Substring(Root.Length);

            List<JObject> items;
            string set;
            var byKey = Regex.Match(resource, @"^TagGroups\('(.*)'\)(/(Tags|Groups))?$");
            if (byKey.Success)
            {
                var key = Uri.UnescapeDataString(byKey.Groups[1].Value).Replace("''", "'");
                var group = Groups().FirstOrDefault(g => (string)g["GroupID"] == key);
                if (group == null)
                    throw new HttpStatus(404, "No tag group with the key '" + key + "'.");
                set = byKey.Groups[3].Value;
                if (set == "")
                    return Entity(group, Base(request) + "$metadata#TagGroups/$entity");
                if (set == "Tags")
                {
                    var names = ((JArray)group["Tags"] ?? new JArray()).Select(n => (string)n).ToList();
                    items = Tags().Where(t => names.Contains((string)t["FQN"])).ToList();
                }
                else
                    items = Groups().Where(g => (string)g["ParentID"] == key).Select(g => Entity(g, null)).ToList();
            }
            else
            {
                set = resource;
                switch (resource)
                {
                    case "Tags": items = Tags(); break;
                    case "TagGroups": items = Groups().Select(g => Entity(g, null)).ToList(); break;
                    case "SystemParameters": items = List("SystemParameters"); break;
                    case "ProcessValues": items = ProcessValues.Compute(data, options); break;
                    default: throw new HttpStatus(404, "No resource at '" + path + "'.");
                }
            }

            string text;
            if (options.TryGetValue("$filter", out text))
            {
                var filter = Filter.Parse(text);
                items = items.Where(e => (bool)filter.Evaluate(e)).ToList();
            }
            if (options.TryGetValue("$orderby", out text))
                items = Filter.OrderBy(items, text);
            if (options.TryGetValue("$skip", out text))
                items = items.Skip(int.Parse(text, CultureInfo.InvariantCulture)).ToList();
            if (options.TryGetValue("$top", out text))
                items = items.Take(int.Parse(text, CultureInfo.InvariantCulture)).ToList();

            // Server paging: one page of the answer; the next link asks for the same with $skiptoken.
            int from = options.TryGetValue("$skiptoken", out text) ? int.Parse(text, CultureInfo.InvariantCulture) : 0;
            var answer = new JObject { ["@odata.context"] = Base(request) + "$metadata#" + set, ["value"] = new JArray(items.Skip(from).Take(pageSize)) };
            if (from + pageSize < items.Count)
            {
                options["$skiptoken"] = (from + pageSize).ToString(CultureInfo.InvariantCulture);
                answer["@odata.nextLink"] = Base(request) + resource + "?" + string.Join("&", options.Select(o => Uri.EscapeDataString(o.Key) + "=" + Uri.EscapeDataString(o.Value)));
            }
            return answer;
        }

        static string Base(HttpListenerRequest request)
        {
            return "http://" + request.Url.Authority + Root;
        }

        static List<JObject> List(string name)
        {
            return ((JArray)data[name] ?? new JArray()).Cast<JObject>().ToList();
        }

        // Tags and tag groups in key order (FQN, GroupID), the order an OData service answers without $orderby.
        public static List<JObject> Tags()
        {
            return Filter.OrderBy(List("Tags"), "FQN");
        }

        static List<JObject> Groups()
        {
            return Filter.OrderBy(List("TagGroups"), "GroupID");
        }

        // A tag group as an entity: its own properties without the list of its tags.
        static JObject Entity(JObject group, string context)
        {
            var entity = new JObject(group.Properties().Where(p => p.Name != "Tags"));
            if (context != null)
                entity.AddFirst(new JProperty("@odata.context", context));
            return entity;
        }
    }

    class HttpStatus : Exception
    {
        public HttpStatus(int status, string message)
            : base(message)
        {
            Status = status;
        }

        public int Status { get; private set; }
    }
}
