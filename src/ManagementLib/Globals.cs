using System;
using System.Data;
using System.Globalization;

namespace ManagementLib
{
    public static class Globals
    {
        /// <summary>
        /// The suffixes of the typed attribute value tables, AttributeValue_{suffix}.
        /// </summary>
        public static readonly string[] AttTypes = { "Bool", "Date", "DateTime", "Decimal", "Double", "Int", "String", "Time" };

        public static void AddParam(IDbCommand cmd, string name, object value)
        {
            IDbDataParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            param.Value = value;
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Reads a date stored in the old form dd.MM.yyyy, with or without HH:mm:ss; any other
        /// text is read by DateTime.Parse.
        /// </summary>
        public static DateTime DateFactory(string date)
        {
            return DateTime.TryParseExact(date, new[] { "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss" }, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime oldForm)
                ? oldForm
                : DateTime.Parse(date);
        }
    }
}
