using System;
using System.Collections.Generic;
using System.Text;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.Common.Exception;
using ArchestrA.AlarmGrid.Entity.Configuration;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Builds filter trees from criteria text: comparisons "Column op 'value'" (op one of = &lt;&gt; != &gt; &gt;= &lt; &lt;= LIKE,
    /// NOT LIKE, or "Column IS NULL"), joined by AND and OR (AND binds first) and grouped in parentheses. Values are
    /// quoted text ('' is a quote inside) or numbers.
    /// </summary>
    public class FilterNodeFactory
    {
        private static readonly FilterNodeFactory m_Instance = new FilterNodeFactory();

        public static FilterNodeFactory CreateInstance()
        {
            return m_Instance;
        }

        /// <summary>The tree of the criteria, named after the filter; a root without child for empty criteria.</summary>
        public FilterRootNode GetFilterNode(string filterName, string criteria, List<Column> columns)
        {
            FilterRootNode root = new FilterRootNode();
            root.NodeName = filterName;
            List<string> tokens = Tokenize(criteria ?? "");
            if (tokens.Count > 0)
            {
                int position = 0;
                ParseNode node = ParseOr(tokens, ref position);
                if (position < tokens.Count)
                    throw new LexicalWrongSymbolExceptions(tokens[position]);
                root.AddChild(node.BuildFilterNode(columns));
            }
            return root;
        }

        /// <summary>The operator object of the operator text; throws for an unknown operator.</summary>
        public Oper BuildOper(string oper)
        {
            switch ((oper ?? "").Trim().ToUpper())
            {
                case "AND":
                    return new AndOrOper(FilterOperator.And);
                case "OR":
                    return new AndOrOper(FilterOperator.Or);
                case "=":
                    return new Oper(FilterOperator.EqualTo);
                case "<>":
                case "!=":
                    return new NotEqualToOper();
                case ">":
                    return new Oper(FilterOperator.LargeThan);
                case ">=":
                    return new Oper(FilterOperator.LargeOrEqualTo);
                case "<":
                    return new Oper(FilterOperator.SmallThan);
                case "<=":
                    return new Oper(FilterOperator.SmallOrEqualTo);
                case "LIKE":
                    return new LikeOper();
                case "NOT LIKE":
                    return new NotLikeOper();
                case "IS NULL":
                    return new IsNullOper();
                default:
                    throw new InvalidOperatorException(oper);
            }
        }

        /// <summary>The column of that name (or display name), ignoring case; null if none.</summary>
        public Column GetColumn(List<Column> columns, string name)
        {
            if (columns == null || name == null)
                return null;
            foreach (Column column in columns)
                if (string.Compare(column.ColumnName, name.Trim(), true) == 0)
                    return column;
            foreach (Column column in columns)
                if (string.Compare(column.DisplayName, name.Trim(), true) == 0)
                    return column;
            return null;
        }

        private static ParseNode ParseOr(List<string> tokens, ref int position)
        {
            return ParseJoin(tokens, ref position, "OR");
        }

        private static ParseNode ParseJoin(List<string> tokens, ref int position, string join)
        {
            ParseNode first = join == "OR" ? ParseJoin(tokens, ref position, "AND") : ParseTerm(tokens, ref position);
            if (position >= tokens.Count || string.Compare(tokens[position], join, true) != 0)
                return first;
            ParseNode node = new ParseNode(null, join, null);
            node.ChildNodes.Add(first);
            while (position < tokens.Count && string.Compare(tokens[position], join, true) == 0)
            {
                position++;
                node.ChildNodes.Add(join == "OR" ? ParseJoin(tokens, ref position, "AND") : ParseTerm(tokens, ref position));
            }
            return node;
        }

        private static ParseNode ParseTerm(List<string> tokens, ref int position)
        {
            if (position >= tokens.Count)
                throw new LexicalWrongSymbolExceptions("");
            if (tokens[position] == "(")
            {
                position++;
                ParseNode inner = ParseOr(tokens, ref position);
                if (position >= tokens.Count || tokens[position] != ")")
                    throw new LexicalWrongSymbolExceptions("(");
                position++;
                return inner;
            }
            string column = tokens[position++];
            if (!IsName(column))
                throw new LexicalWrongSymbolExceptions(column);
            if (position >= tokens.Count)
                throw new LexicalInvalidOperatorExceptions("");
            string oper = tokens[position++];
            string upper = oper.ToUpper();
            if (upper == "NOT" || upper == "IS")
            {
                if (position >= tokens.Count)
                    throw new LexicalInvalidOperatorExceptions(oper);
                oper = oper + " " + tokens[position++];
                upper = oper.ToUpper();
                if (upper == "IS NULL")
                    return new ParseNode(column, oper, null);
                if (upper != "NOT LIKE")
                    throw new LexicalInvalidOperatorExceptions(oper);
            }
            else if (!IsOperator(upper))
            {
                throw new LexicalInvalidOperatorExceptions(oper);
            }
            if (position >= tokens.Count || tokens[position] == "(" || tokens[position] == ")")
                throw new InvalidFilterNodeValueException(column);
            return new ParseNode(column, oper, tokens[position++]);
        }

        private static bool IsOperator(string oper)
        {
            return oper == "=" || oper == "<>" || oper == "!=" || oper == ">" || oper == ">=" || oper == "<" || oper == "<=" || oper == "LIKE";
        }

        private static bool IsName(string token)
        {
            return token.Length > 0 && (char.IsLetter(token[0]) || token[0] == '_' || token[0] == '$');
        }

        /// <summary>Splits criteria into names, quoted values (kept with their quotes), numbers, operators and parentheses.</summary>
        private static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '(' || c == ')')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else if (c == '\'')
                {
                    StringBuilder value = new StringBuilder("'");
                    i++;
                    bool closed = false;
                    while (i < text.Length)
                    {
                        if (text[i] == '\'')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\'')
                            {
                                value.Append('\'');
                                i += 2;
                                continue;
                            }
                            closed = true;
                            i++;
                            break;
                        }
                        value.Append(text[i++]);
                    }
                    if (!closed)
                        throw new LexicalWrongStringExceptions(value.ToString());
                    tokens.Add(value.Append('\'').ToString());
                }
                else if (c == '=' || c == '<' || c == '>' || c == '!')
                {
                    string oper = c.ToString();
                    if (i + 1 < text.Length && (text[i + 1] == '=' || (c == '<' && text[i + 1] == '>')))
                        oper += text[i + 1];
                    if (oper == "!")
                        throw new LexicalInvalidOperatorExceptions(oper);
                    tokens.Add(oper);
                    i += oper.Length;
                }
                else if (char.IsDigit(c) || c == '-' || c == '.')
                {
                    int start = i++;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                        i++;
                    string number = text.Substring(start, i - start);
                    double value;
                    if (!double.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                        throw new LexicalWrongNumberExceptions(number);
                    tokens.Add(number);
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    int start = i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == '$'))
                        i++;
                    tokens.Add(text.Substring(start, i - start));
                }
                else
                {
                    throw new LexicalInvalidCharExceptions(c.ToString());
                }
            }
            return tokens;
        }
    }
}
