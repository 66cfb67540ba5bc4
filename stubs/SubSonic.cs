// Stand-in for the SubSonic ORM library, which no package registry serves: only the members that
// Bralafen.DAL and the cart's pages call. It runs real SQL on MariaDB through MySqlConnector, with
// every value passed as a parameter, over the connection string "Bralafen" of Web.config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace SubSonic
{
    public class TableSchema
    {
        public class Table
        {
            public readonly string Name;
            public readonly string PrimaryKey;

            public Table(string name, string primaryKey)
            {
                Name = name;
                PrimaryKey = primaryKey;
            }
        }
    }

    /// <summary>
    /// A SELECT of all columns of one table; its conditions are joined with AND.
    /// </summary>
    public class Query
    {
        private readonly TableSchema.Table table;
        private readonly List<string> conditions = new List<string>();
        private readonly List<object> values = new List<object>();

        public Query(TableSchema.Table table)
        {
            this.table = table;
        }

        public Query AddWhere(string column, object value)
        {
            return IN(column, new ArrayList { value });
        }

        public Query AND(string column, object value)
        {
            return AddWhere(column, value);
        }

        /// <summary>
        /// Rows whose column equals one of the values; an empty list matches no row.
        /// </summary>
        public Query IN(string column, ArrayList list)
        {
            List<string> names = new List<string>();
            foreach (object value in list)
            {
                names.Add("@p" + values.Count);
                values.Add(value);
            }
            conditions.Add(names.Count == 0 ? "1 = 0" : "`" + column + "` IN (" + string.Join(", ", names) + ")");
            return this;
        }

        internal DataTable Fetch()
        {
            string sql = "SELECT * FROM `" + table.Name + "`";
            if (conditions.Count > 0)
            {
                sql += " WHERE " + string.Join(" AND ", conditions);
            }
            using (MySqlConnection connection = Open())
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Count; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataTable rows = new DataTable(table.Name);
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    rows.Load(reader);
                }
                return rows;
            }
        }

        internal static MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Bralafen"].ConnectionString);
            connection.Open();
            return connection;
        }
    }

    /// <summary>
    /// One row of a table, its columns kept by name.
    /// </summary>
    public abstract class ActiveRecord<T> where T : ActiveRecord<T>, new()
    {
        internal readonly TableSchema.Table table;
        private readonly Dictionary<string, object> columns = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private bool isNew = true;

        protected ActiveRecord(TableSchema.Table table)
        {
            this.table = table;
        }

        /// <summary>
        /// Loads the row whose primary key equals key, an int or its text; with no such row the
        /// record stays new and empty.
        /// </summary>
        protected void LoadByKey(object key)
        {
            DataTable rows = new Query(table).AddWhere(table.PrimaryKey, key).Fetch();
            if (rows.Rows.Count > 0)
            {
                Load(rows.Rows[0]);
            }
        }

        internal void Load(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                columns[column.ColumnName] = row[column];
            }
            isNew = false;
        }

        protected TValue GetColumnValue<TValue>(string column)
        {
            object value;
            if (!columns.TryGetValue(column, out value) || value == null || value == DBNull.Value)
            {
                return default(TValue);
            }
            return (TValue)value;
        }

        protected void SetColumnValue(string column, object value)
        {
            columns[column] = value;
        }

        /// <summary>
        /// Inserts a new record and takes its generated key, or updates a loaded one by its key.
        /// </summary>
        public void Save()
        {
            List<string> names = new List<string>(columns.Keys);
            names.RemoveAll(name => string.Equals(name, table.PrimaryKey, StringComparison.OrdinalIgnoreCase));
            using (MySqlConnection connection = Query.Open())
            using (MySqlCommand command = connection.CreateCommand())
            {
                List<string> sets = new List<string>();
                for (int i = 0; i < names.Count; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, columns[names[i]] ?? DBNull.Value);
                    sets.Add("`" + names[i] + "` = @p" + i);
                }
                if (isNew)
                {
                    command.CommandText = "INSERT INTO `" + table.Name + "` SET " + string.Join(", ", sets);
                    command.ExecuteNonQuery();
                    columns[table.PrimaryKey] = (int)command.LastInsertedId;
                    isNew = false;
                }
                else
                {
                    command.CommandText = "UPDATE `" + table.Name + "` SET " + string.Join(", ", sets) + " WHERE `" + table.PrimaryKey + "` = @key";
                    command.Parameters.AddWithValue("@key", columns[table.PrimaryKey]);
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// The records of one table that a query returns.
    /// </summary>
    public class ActiveList<TItem, TList> : List<TItem>
        where TItem : ActiveRecord<TItem>, new()
        where TList : ActiveList<TItem, TList>
    {
        private Query query;
        private DataTable rows;

        public TList Where(string column, object value)
        {
            query = (query ?? new Query(new TItem().table)).AddWhere(column, value);
            return (TList)this;
        }

        public TList Load()
        {
            return Load(query ?? new Query(new TItem().table));
        }

        public TList Load(Query query)
        {
            rows = query.Fetch();
            foreach (DataRow row in rows.Rows)
            {
                TItem item = new TItem();
                item.Load(row);
                Add(item);
            }
            return (TList)this;
        }

        public List<TItem> GetList()
        {
            return this;
        }

        public DataTable ToDataTable()
        {
            return rows;
        }
    }
}
