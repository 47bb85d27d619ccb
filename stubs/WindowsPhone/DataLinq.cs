// Stand-in for LINQ to SQL on Windows Phone (System.Data.Linq), reading SQLite files in place of
// SQL Server CE ones.
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    public class DataContext
    {
        private readonly string connectionString;
        // One instance per row, as LINQ to SQL's identity cache keeps it: every query returns it again.
        private readonly Dictionary<(Type, object), object> rows = new Dictionary<(Type, object), object>();

        public DataContext(string connection, MappingSource mapping)
        {
            // "isostore:/NAME" is the file NAME in the app's isolated storage.
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            var root = (string)typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
            connectionString = connection.Replace("isostore:/", root) + ";Pooling=False";
        }

        public Table<T> GetTable<T>() where T : class, new()
        {
            return new Table<T>(Rows<T>());
        }

        private IEnumerable<T> Rows<T>() where T : class, new()
        {
            var columns = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(ColumnAttribute))).ToList();
            var key = columns.Single(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
            using var connection = new SqliteConnection(connectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT * FROM " + typeof(T).Name;
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var id = (typeof(T), reader[key.Name]);
                if (!rows.TryGetValue(id, out var row))
                {
                    row = new T();
                    foreach (var column in columns)
                    {
                        var value = reader[column.Name];
                        column.SetValue(row, value is DBNull ? null : Convert.ChangeType(value, column.PropertyType));
                    }
                    rows.Add(id, row);
                }
                yield return (T)row;
            }
        }
    }

    /// <summary>
    /// The rows of one table, read from the database each time a query on it runs.
    /// </summary>
    public sealed class Table<T> : EnumerableQuery<T>
    {
        internal Table(IEnumerable<T> rows) : base(rows)
        {
        }
    }
}

namespace System.Data.Linq.Mapping
{
    public abstract class MappingSource
    {
    }

    public sealed class AttributeMappingSource : MappingSource
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
    }
}

namespace Microsoft.Phone.Data.Linq
{
    // The namespace that the app's data context imports; the phone's schema tools are not used here.
    internal static class Namespace
    {
    }
}
