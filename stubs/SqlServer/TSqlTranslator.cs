// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// Translates the T-SQL batches that the code sends into SQLite statements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer
{
    /// <summary>
    /// T-SQL → SQLite: parses a batch with ScriptDom and re-emits each statement's tokens with edits
    /// (three-part names, [brackets], N'..', #temp, select into, @@IDENTITY, isnull, string_agg, right, dateadd/datediff parts, "+").
    /// Statements are joined with ";" so one SQLite command runs the whole batch.
    /// </summary>
    internal static class TSqlTranslator
    {
        #region Translate

        /// <summary>Translates a T-SQL batch; parse errors throw with the parser's message and the text.</summary>
        internal static string Translate(string sql)
        {
            IList<ParseError> errors;
            TSqlFragment fragment;
            using (var reader = new StringReader(sql ?? string.Empty))
            {
                fragment = new TSql150Parser(true).Parse(reader, out errors);
            }
            if (errors.Count > 0)
            {
                throw new InvalidOperationException("T-SQL parse error: "
                    + string.Join("; ", errors.Select(e => "line " + e.Line + ", column " + e.Column + ": " + e.Message))
                    + Environment.NewLine + sql);
            }
            var edits = new TokenEdits(fragment.ScriptTokenStream);
            fragment.Accept(edits);
            var statements = ((TSqlScript)fragment).Batches
                .SelectMany(batch => batch.Statements)
                .Select(statement => edits.Emit(statement.FirstTokenIndex, statement.LastTokenIndex).Trim());
            return string.Join(";" + Environment.NewLine, statements.Where(s => s.Length > 0));
        }

        #endregion

        #region Date parts

        /// <summary>Date parts of dateadd/datediff that the stand-in takes, with their T-SQL abbreviations.</summary>
        private static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", "year" }, { "yy", "year" }, { "yyyy", "year" },
            { "month", "month" }, { "mm", "month" }, { "m", "month" },
            { "day", "day" }, { "dd", "day" }, { "d", "day" },
        };

        #endregion

        #region Token edits

        /// <summary>
        /// Collects per-token replacements, prefixes and suffixes while visiting the script, then emits token ranges.
        /// </summary>
        private sealed class TokenEdits : TSqlFragmentVisitor
        {
            private readonly IList<TSqlParserToken> _tokens;
            private readonly string[] _replace;
            private readonly string[] _prefix;
            private readonly string[] _suffix;

            internal TokenEdits(IList<TSqlParserToken> tokens)
            {
                _tokens = tokens;
                _replace = new string[tokens.Count];
                _prefix = new string[tokens.Count];
                _suffix = new string[tokens.Count];
            }

            #region Visits

            /// <summary>a + b → tsql_add(a, b) (string concatenation or numeric sum at run time).</summary>
            public override void Visit(BinaryExpression node)
            {
                if (node.BinaryExpressionType != BinaryExpressionType.Add)
                {
                    return;
                }
                int plus = Enumerable.Range(node.FirstExpression.LastTokenIndex + 1, node.SecondExpression.FirstTokenIndex - node.FirstExpression.LastTokenIndex - 1)
                    .First(i => _tokens[i].TokenType == TSqlTokenType.Plus);
                _prefix[node.FirstExpression.FirstTokenIndex] += "tsql_add(";
                _replace[plus] = ",";
                _suffix[node.SecondExpression.LastTokenIndex] += ")";
            }

            /// <summary>&lt;db&gt;.dbo.&lt;table&gt; and dbo.&lt;table&gt; → &lt;table&gt; (all databases live in the one file).</summary>
            public override void Visit(SchemaObjectName node)
            {
                if (node.BaseIdentifier != null)
                {
                    Blank(node.FirstTokenIndex, node.BaseIdentifier.FirstTokenIndex - 1);
                }
            }

            /// <summary>isnull → ifnull; string_agg → group_concat; the datepart keyword of dateadd/datediff becomes a text argument.</summary>
            public override void Visit(FunctionCall node)
            {
                string name = node.FunctionName.Value.ToLowerInvariant();
                if (name == "isnull")
                {
                    _replace[node.FunctionName.FirstTokenIndex] = "ifnull";
                }
                else if (name == "string_agg")
                {
                    _replace[node.FunctionName.FirstTokenIndex] = "group_concat";
                }
                else if ((name == "dateadd" || name == "datediff") && node.Parameters.Count == 3)
                {
                    ScalarExpression part = node.Parameters[0];
                    string text = string.Concat(Enumerable.Range(part.FirstTokenIndex, part.LastTokenIndex - part.FirstTokenIndex + 1).Select(i => _tokens[i].Text));
                    string canonical;
                    if (!DateParts.TryGetValue(text.Trim(), out canonical))
                    {
                        throw new NotSupportedException("The SQL Server stand-in does not support the date part '" + text + "' of " + name + ".");
                    }
                    Blank(part.FirstTokenIndex, part.LastTokenIndex);
                    _replace[part.FirstTokenIndex] = "'" + canonical + "'";
                }
            }

            /// <summary>convert(nvarchar(n), d, 120) (ODBC date text, cut to n characters) → substr(d, 1, n): dates are stored in that form.</summary>
            public override void Visit(ConvertCall node)
            {
                var style = node.Style as IntegerLiteral;
                var type = node.DataType as SqlDataTypeReference;
                if (style == null || style.Value != "120" || type == null || type.Parameters.Count != 1)
                {
                    throw new NotSupportedException("The SQL Server stand-in supports only convert(nvarchar(n), d, 120).");
                }
                Blank(node.FirstTokenIndex, node.Parameter.FirstTokenIndex - 1);
                Blank(node.Parameter.LastTokenIndex + 1, node.LastTokenIndex);
                _replace[node.FirstTokenIndex] = "substr(";
                _replace[node.LastTokenIndex] = ",1," + type.Parameters[0].Value + ")";
            }

            /// <summary>right(s, n) → tsql_right(s, n) (RIGHT is a keyword in SQLite).</summary>
            public override void Visit(RightFunctionCall node)
            {
                _replace[node.FirstTokenIndex] = "tsql_right";
            }

            /// <summary>@@IDENTITY → last_insert_rowid().</summary>
            public override void Visit(GlobalVariableExpression node)
            {
                if (string.Equals(node.Name, "@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                {
                    _replace[node.FirstTokenIndex] = "last_insert_rowid()";
                }
            }

            /// <summary>select ... into #t from ... → create temp table "#t" as select ... from ...</summary>
            public override void Visit(SelectStatement node)
            {
                if (node.Into == null)
                {
                    return;
                }
                int into = node.Into.FirstTokenIndex - 1;
                while (_tokens[into].TokenType != TSqlTokenType.Into)
                {
                    into--;
                }
                Blank(into, node.Into.LastTokenIndex);
                string table = node.Into.BaseIdentifier.Value;
                _prefix[node.FirstTokenIndex] = "create " + (table.StartsWith("#", StringComparison.Ordinal) ? "temp " : string.Empty)
                    + "table " + Quote(table) + " as ";
            }

            #endregion

            #region Emit

            /// <summary>The SQLite text of tokens first..last.</summary>
            internal string Emit(int first, int last)
            {
                var sql = new StringBuilder();
                for (int i = first; i <= last; i++)
                {
                    sql.Append(_prefix[i]).Append(_replace[i] ?? Default(_tokens[i])).Append(_suffix[i]);
                }
                return sql.ToString();
            }

            /// <summary>Token rewrites that need no context: comments, ';', [names], N'..', #temp.</summary>
            private static string Default(TSqlParserToken token)
            {
                switch (token.TokenType)
                {
                    case TSqlTokenType.SingleLineComment:
                    case TSqlTokenType.MultilineComment:
                        return " ";
                    case TSqlTokenType.Semicolon:
                        return string.Empty;
                    case TSqlTokenType.QuotedIdentifier:
                        return token.Text.StartsWith("[", StringComparison.Ordinal)
                            ? Quote(token.Text.Substring(1, token.Text.Length - 2).Replace("]]", "]"))
                            : token.Text;
                    case TSqlTokenType.UnicodeStringLiteral:
                        return token.Text.Substring(1);
                    case TSqlTokenType.Identifier:
                        return token.Text.StartsWith("#", StringComparison.Ordinal) ? Quote(token.Text) : token.Text;
                    default:
                        return token.Text;
                }
            }

            private void Blank(int first, int last)
            {
                for (int i = first; i <= last; i++)
                {
                    _replace[i] = string.Empty;
                }
            }

            private static string Quote(string name)
            {
                return "\"" + name.Replace("\"", "\"\"") + "\"";
            }

            #endregion
        }

        #endregion
    }
}
