/*
 * Wraps every SQLite access of the site. Each Execute, Scalar, Query or First call opens its own
 * connection, binds its arguments as @p0, @p1 and so on, and disposes the connection when done.
 * Dates travel as "yyyy-MM-dd HH:mm:ss" text in both directions. Query fills new T objects by
 * matching column names to property names.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ClaimDi.DataAccess.Logic.Master.DataAccess
{
    /// <summary>
    /// The SQLite database of the site: the schema file (which adds only what is missing) runs on its first use in a start and when its file is new.
    /// Parameters are @p0, @p1, ... in the order given; columns map to properties of the same name.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// The one text form used both for writing DateTime parameters and for parsing DateTime
        /// columns, so stored dates must be in exactly this form to read back.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Static for the whole process and false until the schema has run once, so the first open
        /// after a start always runs it.
        /// </summary>
        private static bool hasSchema;

        private static SqliteConnection Open()
        {
            // Checked before Open, which creates a missing file, so a deleted database still gets
            // its schema on the next call.
            bool isNew = !hasSchema || !File.Exists(Configurator.DatabaseFile);
            var connection = new SqliteConnection("Data Source=" + Configurator.DatabaseFile);
            connection.Open();
            if (isNew)
            {
                using (var command = new SqliteCommand(File.ReadAllText(Configurator.SchemaFile), connection))
                {
                    command.ExecuteNonQuery();
                }
                hasSchema = true;
            }
            return connection;
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] args)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
            {
                // A DateTime becomes invariant text in DateFormat. A null argument becomes DBNull
                // so that the parameter still binds.
                object value = args[i] is DateTime date ? date.ToString(DateFormat, CultureInfo.InvariantCulture) : args[i];
                command.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
            }
            return command;
        }

        public static int Execute(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            {
                return command.ExecuteScalar();
            }
        }

        public static List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var list = new List<T>();
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // GetProperty by name is case-sensitive, so a column must match its
                        // property's spelling exactly. Columns with no matching property, and NULL
                        // values, are skipped, leaving the property at its default.
                        var property = typeof(T).GetProperty(reader.GetName(i));
                        if (property == null || reader.IsDBNull(i))
                            continue;
                        // Nullable properties are converted to their underlying type.
                        // Convert.ChangeType turns SQLite's long integers or text into that type.
                        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        object value = reader.GetValue(i);
                        property.SetValue(item, type == typeof(DateTime)
                            ? DateTime.ParseExact(Convert.ToString(value), DateFormat, CultureInfo.InvariantCulture)
                            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        public static T First<T>(string sql, params object[] args) where T : new()
        {
            // Reads every row and keeps the first; returns the default, null for classes, when
            // there are none.
            return Query<T>(sql, args).FirstOrDefault();
        }

        public static string NewId()
        {
            // A hyphenated GUID string, 36 characters long.
            return Guid.NewGuid().ToString();
        }
    }
}
