// Stands in for the historian REST service's query options: parses an OData v4 $filter (eq, ne, gt,
// ge, lt, le, and, or, not, parentheses, toupper, tolower, contains, startswith, endswith, substringof;
// string, number, true/false/null, date-time and typed (datetimeoffset'…', guid'…') literals) and $orderby,
// and applies them to entities. The v1 event filter of the alarm grid also names string properties in
// quotes ('Provider_System' eq 'P1') and matches with LIKE and NOT LIKE (SQL % and _ wildcards).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace HistorianServer
{
    // A node of a parsed $filter: a literal, a property, an operator or a function call.
    class Node
    {
        public string Kind;      // "literal", "property", "op", "call"
        public string Name;      // property, operator or function name
        public object Value;     // literal value
        public List<Node> Args = new List<Node>();

        public object Evaluate(JObject entity)
        {
            switch (Kind)
            {
                case "literal": return Value;
                case "property": return Plain(entity[Name]);
                case "call": return Call(Args.Select(a => a.Evaluate(entity)).ToList());
            }
            if (Name == "and") return Truth(Args[0].Evaluate(entity)) && Truth(Args[1].Evaluate(entity));
            if (Name == "or") return Truth(Args[0].Evaluate(entity)) || Truth(Args[1].Evaluate(entity));
            if (Name == "not") return !Truth(Args[0].Evaluate(entity));
            object left = Args[0].Evaluate(entity), right = Args[1].Evaluate(entity);
            if (Name == "like" || Name == "notlike")
                return left != null && right != null && Like(left.ToString(), right.ToString()) == (Name == "like");
            if (left == null || right == null)
                return Name == "eq" ? left == right : Name == "ne" ? left != right : false;
            int c = Compare(left, right);
            switch (Name)
            {
                case "eq": return c == 0;
                case "ne": return c != 0;
                case "gt": return c > 0;
                case "ge": return c >= 0;
                case "lt": return c < 0;
                default: return c <= 0;
            }
        }

        object Call(List<object> a)
        {
            switch (Name)
            {
                case "toupper": return a[0] == null ? null : a[0].ToString().ToUpperInvariant();
                case "tolower": return a[0] == null ? null : a[0].ToString().ToLowerInvariant();
                case "contains": return a[0] != null && a[1] != null && a[0].ToString().Contains(a[1].ToString());
                case "substringof": return a[0] != null && a[1] != null && a[1].ToString().Contains(a[0].ToString());
                case "startswith": return a[0] != null && a[1] != null && a[0].ToString().StartsWith(a[1].ToString(), StringComparison.Ordinal);
                case "endswith": return a[0] != null && a[1] != null && a[0].ToString().EndsWith(a[1].ToString(), StringComparison.Ordinal);
            }
            throw new FormatException("Unknown function '" + Name + "'.");
        }

        static bool Like(string value, string pattern)
        {
            var regex = "^" + string.Concat(pattern.Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()))) + "$";
            return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        static bool Truth(object value)
        {
            return value is bool && (bool)value;
        }

        public static object Plain(JToken token)
        {
            var value = token as JValue;
            return value == null ? null : value.Value;
        }

        public static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a is DateTimeOffset || b is DateTimeOffset || a is DateTime || b is DateTime)
                return Filter.ToTime(a).CompareTo(Filter.ToTime(b));
            if (IsNumber(a) && IsNumber(b))
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        static bool IsNumber(object o)
        {
            return o is double || o is long || o is int || o is float || o is decimal || o is bool;
        }
    }

    static class Filter
    {
        static readonly string[] Comparisons = { "eq", "ne", "gt", "ge", "lt", "le" };
        static bool quotedNames;

        public static DateTimeOffset ToTime(object o)
        {
            if (o is DateTimeOffset) return (DateTimeOffset)o;
            if (o is DateTime) return new DateTimeOffset(DateTime.SpecifyKind((DateTime)o, DateTimeKind.Utc));
            return DateTimeOffset.Parse(o.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }

        // quoted: a quoted name left of a comparison is a property (the v1 event filter).
        public static Node Parse(string text, bool quoted = false)
        {
            quotedNames = quoted;
            var tokens = Tokenize(text);
            int pos = 0;
            var node = ParseOr(tokens, ref pos);
            if (pos != tokens.Count)
                throw new FormatException("Unexpected '" + tokens[pos] + "' in $filter.");
            return node;
        }

        static Node ParseOr(List<string> t, ref int pos)
        {
            var left = ParseAnd(t, ref pos);
            while (pos < t.Count && t[pos] == "or")
            {
                pos++;
                left = Op("or", left, ParseAnd(t, ref pos));
            }
            return left;
        }

        static Node ParseAnd(List<string> t, ref int pos)
        {
            var left = ParseUnary(t, ref pos);
            while (pos < t.Count && t[pos] == "and")
            {
                pos++;
                left = Op("and", left, ParseUnary(t, ref pos));
            }
            return left;
        }

        static Node ParseUnary(List<string> t, ref int pos)
        {
            if (pos < t.Count && t[pos] == "not")
            {
                pos++;
                var not = new Node { Kind = "op", Name = "not" };
                not.Args.Add(ParseUnary(t, ref pos));
                return not;
            }
            var left = ParsePrimary(t, ref pos);
            string op = pos < t.Count ? t[pos].ToLowerInvariant() : null;
            if (op == "not" && pos + 1 < t.Count && t[pos + 1].ToLowerInvariant() == "like")
            {
                op = "notlike";
                pos++;
            }
            if (op != null && (Comparisons.Contains(op) || op == "like" || op == "notlike"))
            {
                pos++;
                if (quotedNames && left.Kind == "literal" && left.Value is string)
                    left = new Node { Kind = "property", Name = (string)left.Value };
                return Op(op, left, ParsePrimary(t, ref pos));
            }
            return left;
        }

        static Node ParsePrimary(List<string> t, ref int pos)
        {
            if (pos >= t.Count)
                throw new FormatException("The $filter ends too early.");
            var token = t[pos++];
            if (token == "(")
            {
                var inner = ParseOr(t, ref pos);
                Expect(t, ref pos, ")");
                return inner;
            }
            if (token.StartsWith("'"))
                return new Node { Kind = "literal", Value = token.Substring(1, token.Length - 2).Replace("''", "'") };
            if (token == "null" || token == "true" || token == "false")
                return new Node { Kind = "literal", Value = token == "null" ? null : (object)(token == "true") };
            if (char.IsDigit(token[0]) || token[0] == '-')
            {
                double number;
                if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return new Node { Kind = "literal", Value = number };
                return new Node { Kind = "literal", Value = ToTime(token) };
            }
            if (pos < t.Count && t[pos].StartsWith("'"))
            {
                var typed = t[pos++];
                typed = typed.Substring(1, typed.Length - 2).Replace("''", "'");
                switch (token.ToLowerInvariant())
                {
                    case "datetimeoffset":
                    case "datetime": return new Node { Kind = "literal", Value = ToTime(typed) };
                    case "guid": return new Node { Kind = "literal", Value = Guid.Parse(typed).ToString() };
                }
                throw new FormatException("Unknown literal type '" + token + "'.");
            }
            if (pos < t.Count && t[pos] == "(")
            {
                pos++;
                var call = new Node { Kind = "call", Name = token.ToLowerInvariant() };
                while (true)
                {
                    call.Args.Add(ParseOr(t, ref pos));
                    if (pos < t.Count && t[pos] == ",") { pos++; continue; }
                    Expect(t, ref pos, ")");
                    return call;
                }
            }
            return new Node { Kind = "property", Name = token };
        }

        static void Expect(List<string> t, ref int pos, string token)
        {
            if (pos >= t.Count || t[pos] != token)
                throw new FormatException("'" + token + "' expected in $filter.");
            pos++;
        }

        static Node Op(string name, Node left, Node right)
        {
            var node = new Node { Kind = "op", Name = name };
            node.Args.Add(left);
            node.Args.Add(right);
            return node;
        }

        static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '(' || c == ')' || c == ',')
                    i++;
                else if (c == '\'')
                {
                    i++;
                    while (i < text.Length && !(text[i] == '\'' && (i + 1 >= text.Length || text[i + 1] != '\'')))
                        i += text[i] == '\'' ? 2 : 1;
                    if (i >= text.Length)
                        throw new FormatException("Unclosed string in $filter.");
                    i++;
                }
                else if (char.IsDigit(c) || c == '-')
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || ":.+-".IndexOf(text[i]) >= 0)) i++;
                else if (char.IsLetter(c) || c == '_')
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                else
                    throw new FormatException("Unexpected '" + c + "' in $filter.");
                tokens.Add(text.Substring(start, i - start));
            }
            return tokens;
        }

        // "$orderby=A desc, B": sorts by each property in turn.
        public static List<JObject> OrderBy(List<JObject> items, string orderBy)
        {
            IOrderedEnumerable<JObject> sorted = null;
            foreach (var part in orderBy.Split(','))
            {
                var words = part.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var name = words[0];
                bool descending = words.Length > 1 && words[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                var comparer = Comparer<object>.Create(Node.Compare);
                Func<JObject, object> key = e => Node.Plain(e[name]);
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key, comparer) : items.OrderBy(key, comparer))
                    : (descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
            }
            return sorted == null ? items : sorted.ToList();
        }
    }
}
