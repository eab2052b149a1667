/*
 * Open returns one shared store per path. The store keeps the parsed DataSet together with the
 * file's write time and length, and compares them to notice changes made on disk. Select, Find and
 * Load copy row values into entity properties through Fill and FromColumn. Insert, Update, Delete,
 * Change and Create copy properties into rows through Write and ToColumn, then call Save. Public
 * instance operations lock the store, and the static caches lock their own dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EvbeZa.Data.MSAccess
{
    /// <summary>
    /// The database file: a DataSet written with its inline schema, one table per entity type named
    /// after it, one column per public read/write property of a simple type (enums as int, double
    /// arrays and versions as text). One store per full path in the process; every change is
    /// written through, and a file changed on disk is read again.
    /// </summary>
    internal class DataSetStore
    {
        /// <summary>
        /// Keyed by full path, so relative and absolute spellings that resolve to the same file
        /// share one store.
        /// </summary>
        private static readonly Dictionary<string, DataSetStore> stores = new Dictionary<string, DataSetStore>();
        /// <summary>
        /// The mapped properties of each entity type, computed once per process.
        /// </summary>
        private static readonly Dictionary<Type, PropertyInfo[]> columns = new Dictionary<Type, PropertyInfo[]>();
        /// <summary>
        /// Key column per table name. Tables not listed get no primary key, and Update treats them
        /// as single-row tables.
        /// </summary>
        private static readonly Dictionary<string, string> keys = new Dictionary<string, string>
        {
            { "Region", "RegionID" }, { "Country", "CountryID" }, { "Location", "LocationID" }, { "InverterType", "ID" },
            { "LoadProfile", "ProfileID" }, { "PictureSet", "PictureID" }, { "PowerGrid", "GridID" },
            { "ModuleManufacturer", "ModuleManufacturerID" }, { "ModuleType", "ModuleTypeID" }, { "Material", "ID" }
        };

        private readonly string path;
        private DataSet data;
        /// <summary>
        /// Write time and length from the last read or Save; together they act as the file's stamp.
        /// </summary>
        private DateTime writeTime;
        private long length;

        private DataSetStore(string path)
        {
            this.path = path;
        }

        public static DataSetStore Open(string path)
        {
            var fullPath = Path.GetFullPath(path);
            lock (stores)
            {
                DataSetStore store;
                if (!stores.TryGetValue(fullPath, out store))
                {
                    stores.Add(fullPath, store = new DataSetStore(fullPath));
                }
                return store;
            }
        }

        /// <summary>
        /// The data, read again when the file's write time or length differs from the last read or
        /// write; a missing file is an empty database.
        /// </summary>
        private DataSet Data
        {
            get
            {
                var file = new FileInfo(path);
                // A missing file gives MinValue and -1, which no existing file matches; data ==
                // null forces the first read.
                var time = file.Exists ? file.LastWriteTimeUtc : DateTime.MinValue;
                var size = file.Exists ? file.Length : -1;
                if (data == null || time != writeTime || size != length)
                {
                    data = new DataSet("EvbeZa");
                    if (file.Exists)
                    {
                        // ReadSchema restores the column types and primary keys that Save wrote
                        // with WriteSchema.
                        data.ReadXml(path, XmlReadMode.ReadSchema);
                    }
                    writeTime = time;
                    length = size;
                }
                return data;
            }
        }

        public bool HasTable(string table)
        {
            lock (this) return Data.Tables.Contains(table);
        }

        public int Count(string table)
        {
            // A missing table counts as zero rows instead of throwing.
            lock (this) return Data.Tables.Contains(table) ? Data.Tables[table].Rows.Count : 0;
        }

        public List<T> Select<T>(string table, Func<DataRow, T> create, Func<DataRow, bool> where = null)
        {
            lock (this)
            {
                var rows = Data.Tables.Contains(table) ? Data.Tables[table].Rows.Cast<DataRow>() : Enumerable.Empty<DataRow>();
                // Without a filter every row is taken. Each row gets a fresh object from create,
                // filled by Fill; ToList completes the reading inside the lock.
                return rows.Where(where ?? (row => true)).Select(row => Fill(row, create(row))).ToList();
            }
        }

        public T Find<T>(object key, Func<T> create) where T : class
        {
            // The table is named after T and keys must list it. The key is compared with Equals,
            // so it must be the same boxed type as the stored value: an int 5 does not match a
            // long 5. No match gives null.
            return Select(typeof(T).Name, row => create(), row => row[keys[typeof(T).Name]].Equals(key)).FirstOrDefault();
        }

        /// <summary>
        /// Fills the target from the only row of its table and returns that row (null when none).
        /// </summary>
        public DataRow Load(object target)
        {
            lock (this)
            {
                var table = Data.Tables[target.GetType().Name];
                // The DataTableCollection indexer gives null for a missing table.
                if (table == null || table.Rows.Count == 0) return null;
                Fill(table.Rows[0], target);
                return table.Rows[0];
            }
        }

        public void Insert(object entity)
        {
            lock (this)
            {
                var table = GetTable(entity.GetType());
                // Adding a row whose key already exists makes the DataTable throw, and then
                // nothing is saved. Otherwise the whole file is written again.
                table.Rows.Add(Write(table.NewRow(), entity));
                Save();
            }
        }

        /// <summary>
        /// Writes the entity over the row with its key, or over the only row of a table without
        /// key (added when missing); an entity whose key is not stored changes nothing.
        /// </summary>
        public void Update(object entity, Action<DataRow> also = null)
        {
            lock (this)
            {
                var table = GetTable(entity.GetType());
                string key;
                // Rows.Find uses the primary key GetTable set; the key value goes through ToColumn
                // first, so an enum key is looked up as int.
                var row = !keys.TryGetValue(table.TableName, out key) ? (table.Rows.Count > 0 ? table.Rows[0] : table.Rows.Add())
                    : table.Rows.Find(ToColumn(entity.GetType().GetProperty(key).GetValue(entity, null)));
                // An unknown key leaves both the data and the file untouched.
                if (row == null) return;
                Write(row, entity);
                // also runs after Write, so it can set columns that no property maps.
                if (also != null) also(row);
                Save();
            }
        }

        public void Delete<T>(object key)
        {
            // Removes every row whose key equals the given one.
            Change(typeof(T).Name, row => row[keys[typeof(T).Name]].Equals(key), row => row.Table.Rows.Remove(row));
        }

        public void Change(string table, Func<DataRow, bool> where, Action<DataRow> change)
        {
            lock (this)
            {
                if (!Data.Tables.Contains(table)) return;
                // ToList takes a copy first because removing rows while enumerating the collection
                // would fail.
                Data.Tables[table].Rows.Cast<DataRow>().Where(where).ToList().ForEach(change);
                // The file is written even when no row matched.
                Save();
            }
        }

        /// <summary>
        /// Replaces the file by an empty database holding the tables of the given entity types.
        /// </summary>
        public void Create(params Type[] types)
        {
            lock (this)
            {
                // The cached data is dropped without reading the file; each type's table is built
                // with its columns and key, and Save overwrites the file.
                data = new DataSet("EvbeZa");
                foreach (var type in types) GetTable(type);
                Save();
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // AcceptChanges clears the row states before writing.
            data.AcceptChanges();
            data.WriteXml(path, XmlWriteMode.WriteSchema);
            var file = new FileInfo(path);
            // The stamp of our own write is stored, so the next Data access does not read the file
            // again.
            writeTime = file.LastWriteTimeUtc;
            length = file.Length;
        }

        private DataTable GetTable(Type type)
        {
            // A table from an older file gains columns for newly mapped properties; existing
            // columns are kept.
            var table = Data.Tables[type.Name] ?? Data.Tables.Add(type.Name);
            foreach (var property in Columns(type).Where(x => !table.Columns.Contains(x.Name)))
            {
                table.Columns.Add(property.Name, ColumnType(property.PropertyType));
            }
            string key;
            // The primary key is set only once, and only for tables listed in keys.
            if (table.PrimaryKey.Length == 0 && keys.TryGetValue(type.Name, out key))
            {
                table.PrimaryKey = new[] { table.Columns[key] };
            }
            return table;
        }

        private static PropertyInfo[] Columns(Type type)
        {
            lock (columns)
            {
                PropertyInfo[] properties;
                if (!columns.TryGetValue(type, out properties))
                {
                    // Only public, non-indexed instance properties with both get and set, whose
                    // type ColumnType maps, become columns.
                    columns[type] = properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(x => x.GetGetMethod() != null && x.GetSetMethod() != null && x.GetIndexParameters().Length == 0 && ColumnType(x.PropertyType) != null)
                        .ToArray();
                }
                return properties;
            }
        }

        private static Type ColumnType(Type type)
        {
            // Nullable types are unwrapped: int? maps like int, an enum maps to int, double[] and
            // Version map to text. Null means the property is not stored.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return typeof(int);
            if (type == typeof(double[]) || type == typeof(double?[]) || type == typeof(Version)) return typeof(string);
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(byte[]) ? type : null;
        }

        private static DataRow Write(DataRow row, object entity)
        {
            foreach (var property in Columns(entity.GetType()))
            {
                row[property.Name] = ToColumn(property.GetValue(entity, null));
            }
            return row;
        }

        private static T Fill<T>(DataRow row, T target)
        {
            foreach (var property in Columns(target.GetType()).Where(x => row.Table.Columns.Contains(x.Name)))
            {
                var value = FromColumn(row[property.Name], property.PropertyType);
                // Null is never set on a non-nullable value type, so DBNull in an int column
                // leaves the property's current value.
                if (value != null || !property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null)
                {
                    property.SetValue(target, value, null);
                }
            }
            return target;
        }

        private static object ToColumn(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum) return Convert.ToInt32(value);
            if (value is Version) return value.ToString();
            // "R" with the invariant culture reads back the same doubles, e.g. {1.5, 2} becomes
            // "1.5;2"; in double?[] a null becomes an empty part, e.g. {1, null} becomes "1;".
            if (value is double[]) return string.Join(";", ((double[])value).Select(x => x.ToString("R", CultureInfo.InvariantCulture)));
            if (value is double?[]) return string.Join(";", ((double?[])value).Select(x => x.HasValue ? x.Value.ToString("R", CultureInfo.InvariantCulture) : ""));
            return value;
        }

        private static object FromColumn(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == DBNull.Value) return null;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt32(value));
            if (type == typeof(Version)) return Version.Parse((string)value);
            var parts = type.IsArray && type != typeof(byte[]) ? ((string)value).Split(new[] { ';' }) : null;
            // Splitting "" gives one empty part; it is reset so that "" reads as an empty array
            // instead of a parse error.
            if (parts != null && parts.Length == 1 && parts[0].Length == 0) parts = new string[0];
            if (type == typeof(double[])) return parts.Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(double?[])) return parts.Select(x => x.Length == 0 ? (double?)null : double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            // Values of the exact type pass through; others are converted, e.g. a stored Int32
            // into a long property.
            return value.GetType() == type ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
