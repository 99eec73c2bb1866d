using System;
using System.Data;
using MIROLIX.Flux.Result;
using Npgsql;

namespace MIROLIX.SGR.DataAccess
{
    /// <summary>
    /// Base of the data-access classes: each call opens and closes one connection, which enlists in
    /// the caller's TransactionScope, and a database error goes into Result instead of being thrown.
    /// </summary>
    public abstract class CommonDataAccess
    {
        /// <summary>
        /// The one setting: the connection string from SGR_CONNECTION_STRING, else this machine's
        /// database.
        /// </summary>
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("SGR_CONNECTION_STRING") ?? "Host=localhost;Username=sgr;Password=sgr;Database=sgr";

        public FluxResult Result { get; private set; } = new FluxResult();

        /// <summary>
        /// The ORDER BY clause of a paged query: orderColumn when it is one of columns, else the
        /// first of them, and ascending unless orderdir is "desc".
        /// </summary>
        protected static string OrderBy(string[] columns, string orderColumn, string orderdir)
        {
            string column = Array.Find(columns, c => string.Equals(c, orderColumn, StringComparison.OrdinalIgnoreCase)) ?? columns[0];
            string direction = string.Equals(orderdir, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            return string.Format(" ORDER BY \"{0}\" {1}, \"{2}\"", column, direction, columns[0]);
        }

        protected DataTable Select(string sql, params (string Name, object Value)[] parameters)
        {
            return Run(command =>
            {
                DataTable dt = new DataTable();
                new NpgsqlDataAdapter(command).Fill(dt);
                return dt;
            }, sql, parameters);
        }

        protected object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            return Run(command => command.ExecuteScalar(), sql, parameters);
        }

        /// <summary>
        /// Returns the number of rows written, 0 on error.
        /// </summary>
        protected int Execute(string sql, params (string Name, object Value)[] parameters)
        {
            return Run(command => command.ExecuteNonQuery(), sql, parameters);
        }

        private T Run<T>(Func<NpgsqlCommand, T> run, string sql, (string Name, object Value)[] parameters)
        {
            try
            {
                using NpgsqlConnection connection = new NpgsqlConnection(ConnectionString);
                connection.Open();
                using NpgsqlCommand command = new NpgsqlCommand(sql, connection);
                foreach (var (name, value) in parameters)
                {
                    command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                T ret = run(command);
                Result = new FluxResult();
                return ret;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(GetType().FullName, ex);
                return default;
            }
        }
    }
}
