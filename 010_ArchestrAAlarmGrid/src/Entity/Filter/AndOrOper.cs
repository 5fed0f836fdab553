/*
 * Joins the scripts of a list of child filter nodes with this operator and wraps the result in
 * parentheses, in five forms: SQL, display, save, OData save and filter script. Each method asks
 * every FilterNode for its matching form and places the operator between consecutive parts. The
 * OData form maps the operator through ToODATAOperator, and the others print the enum description.
 * These methods take a node list rather than a Column, so they sit beside the inherited
 * single-column methods instead of overriding them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.Entity.Filter
{
    public class AndOrOper : Oper
    {

        public AndOrOper(FilterOperator inOperator)
            : base(inOperator)
        {
        }

        /// <summary>
        /// An empty list yields "()"; nodes A, B, C yield "(A op B op C)", with op taken from
        /// m_NameDesc.Description.
        /// </summary>
        public string GetSQLScript(List<FilterNode> nodes)
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("(");

            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                sqlStr.Append(node.GetSQLScript());

                if (i != nodes.Count - 1)
                {
                    sqlStr.Append(" " + m_NameDesc.Description + " ");
                }
            }

            sqlStr.Append(")");
            return sqlStr.ToString();
        }

        public string GetShowScript(List<FilterNode> nodes)
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("(");

            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                sqlStr.Append(node.GetScriptForShow());

                if (i != nodes.Count - 1)
                {
                    sqlStr.Append(" " + m_NameDesc.Description + " ");
                }
            }

            sqlStr.Append(")");
            return sqlStr.ToString();
        }

        public string GetSaveScript(List<FilterNode> nodes)
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("(");

            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                sqlStr.Append(node.GetScriptForSave());

                if (i != nodes.Count - 1)
                {
                    sqlStr.Append(" " + m_NameDesc.Description + " ");
                }
            }

            sqlStr.Append(")");
            return sqlStr.ToString();
        }

        /// <summary>
        /// And becomes "and" and Or becomes "or"; any other operator falls back to its description
        /// text.
        /// </summary>
        public string GetSaveODATAScript(List<FilterNode> nodes)
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("(");

            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                sqlStr.Append(node.GetODATAScriptForSave());

                if (i != nodes.Count - 1)
                {
                    sqlStr.Append(" " + ToODATAOperator(Operator) + " ");
                }
            }

            sqlStr.Append(")");
            return sqlStr.ToString();
        }

        /// <summary>
        /// Blank child scripts are skipped, so a node that contributes nothing leaves no dangling
        /// operator.
        /// </summary>
        public string GetScriptForFilter(List<FilterNode> nodes)
        {
            StringBuilder sqlStr = new StringBuilder();

            FilterNode node;
            string retVal = "";

            sqlStr.Append("(");

            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];

                retVal = node.GetScriptForFilter();
                if (retVal.Trim() != "")
                {
                    // A length above 1 means something already follows the opening "(", so a
                    // separator is needed; e.g. children "A", "", "B" give "(A op B)", and
                    // all-blank children give "()".
                    if (sqlStr.Length > 1)
                        sqlStr.Append(" " + m_NameDesc.Description + " ");

                    sqlStr.Append(retVal);
                }
            }

            sqlStr.Append(")");
            return sqlStr.ToString();
        }
    }
}
