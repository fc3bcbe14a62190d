// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// T-SQL built-in functions that SQLite lacks, registered as SQLite functions.
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Registration and shared helpers of the T-SQL functions: getdate(), newid(), tsql_add(a, b) for "+",
    /// dateadd('part', n, d), datediff('part', a, b), tsql_right(s, n) for right and the aggregate string_agg(s, sep). Dates are text in DateFormat.
    /// The functions never throw (they run inside SQLite's callbacks): bad input gives NULL.
    /// </summary>
    internal static class SqlFunctions
    {
        #region Registration

        /// <summary>Date text format used for getdate(), date arithmetic and DateTime parameters.</summary>
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>Registers the functions for every SQLite connection opened afterwards.</summary>
        internal static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(GetDateFunction));
            SqliteFunction.RegisterFunction(typeof(NewIdFunction));
            SqliteFunction.RegisterFunction(typeof(AddFunction));
            SqliteFunction.RegisterFunction(typeof(DateAddFunction));
            SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
            SqliteFunction.RegisterFunction(typeof(RightFunction));
            SqliteFunction.RegisterFunction(typeof(StringAggFunction));
        }

        #endregion

        #region Helpers

        internal static string FormatDate(DateTime value)
        {
            return value.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>A date from SQLite text, or null.</summary>
        internal static DateTime? ParseDate(object value)
        {
            DateTime result;
            var text = value as string;
            return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                ? result
                : (DateTime?)null;
        }

        /// <summary>A long or double from an SQLite value (numeric text included), or null.</summary>
        internal static object ParseNumber(object value)
        {
            if (value is long || value is double)
            {
                return value;
            }
            var text = value as string;
            long integer;
            double real;
            if (text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
            {
                return integer;
            }
            if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
            {
                return real;
            }
            return null;
        }

        #endregion
    }

    #region Functions

    /// <summary>getdate(): local time as text.</summary>
    [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal sealed class GetDateFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return SqlFunctions.FormatDate(DateTime.Now);
        }
    }

    /// <summary>newid(): a new lowercase GUID as text.</summary>
    [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal sealed class NewIdFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// tsql_add(a, b), T-SQL's "+": NULL if either side is NULL; a sum if one side is a number
    /// and the other a number or numeric text (as SQL Server converts it); else string concatenation.
    /// </summary>
    [SqliteFunction(Name = "tsql_add", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class AddFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            object a = args[0], b = args[1];
            if (a == null || b == null || a is DBNull || b is DBNull)
            {
                return DBNull.Value;
            }
            if (a is long || a is double || b is long || b is double)
            {
                object x = SqlFunctions.ParseNumber(a), y = SqlFunctions.ParseNumber(b);
                if (x is long && y is long)
                {
                    return (long)x + (long)y;
                }
                if (x != null && y != null)
                {
                    return Convert.ToDouble(x, CultureInfo.InvariantCulture) + Convert.ToDouble(y, CultureInfo.InvariantCulture);
                }
            }
            return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>dateadd('part', n, d): part is year, month or day (the translator writes these names).</summary>
    [SqliteFunction(Name = "dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class DateAddFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime? date = SqlFunctions.ParseDate(args[2]);
            object number = SqlFunctions.ParseNumber(args[1]);
            if (date == null || number == null)
            {
                return DBNull.Value;
            }
            int n = (int)Convert.ToDouble(number, CultureInfo.InvariantCulture);
            DateTime d = date.Value;
            switch (args[0] as string)
            {
                case "year": return SqlFunctions.FormatDate(d.AddYears(n));
                case "month": return SqlFunctions.FormatDate(d.AddMonths(n));
                case "day": return SqlFunctions.FormatDate(d.AddDays(n));
                default: return DBNull.Value;
            }
        }
    }

    /// <summary>datediff('part', a, b): boundaries of the part crossed from a to b, as SQL Server counts them.</summary>
    [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class DateDiffFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime? from = SqlFunctions.ParseDate(args[1]), to = SqlFunctions.ParseDate(args[2]);
            if (from == null || to == null)
            {
                return DBNull.Value;
            }
            DateTime a = from.Value, b = to.Value;
            switch (args[0] as string)
            {
                case "year": return (long)(b.Year - a.Year);
                case "month": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                case "day": return (long)(b.Date - a.Date).TotalDays;
                default: return DBNull.Value;
            }
        }
    }

    /// <summary>tsql_right(s, n), T-SQL's right (a keyword in SQLite): the last n characters of s.</summary>
    [SqliteFunction(Name = "tsql_right", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class RightFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            object number = SqlFunctions.ParseNumber(args[1]);
            if (args[0] == null || args[0] is DBNull || number == null)
            {
                return DBNull.Value;
            }
            string text = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            int n = Math.Max(0, Math.Min(text.Length, (int)Convert.ToDouble(number, CultureInfo.InvariantCulture)));
            return text.Substring(text.Length - n);
        }
    }

    /// <summary>string_agg(s, sep), T-SQL 2017's string aggregate (SQLite has it only from 3.44): non-NULL values joined by sep.</summary>
    [SqliteFunction(Name = "string_agg", Arguments = 2, FuncType = FunctionType.Aggregate)]
    internal sealed class StringAggFunction : SqliteFunction
    {
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            if (args[0] == null || args[0] is DBNull)
            {
                return;
            }
            string value = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            contextData = contextData == null ? value : contextData + Convert.ToString(args[1], CultureInfo.InvariantCulture) + value;
        }

        public override object Final(object contextData)
        {
            return contextData ?? DBNull.Value;
        }
    }

    #endregion
}
