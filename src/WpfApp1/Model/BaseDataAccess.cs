/*
 * Runs SQL Server commands against the connection string given to the constructor. Each public
 * method opens a new SqlConnection and has GetCommand build the command on it. GetDataReader hands
 * the open connection over to the reader it returns, while ExecuteNonQuery disposes its connection
 * before it returns the count.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace WpfApp1.Model
{
    /// <summary>
    /// SQL Server access; every call opens its own connection, so a reader may stay open while
    /// other commands run.
    /// </summary>
    public class BaseDataAccess
    {
        private readonly string connectionString;

        public BaseDataAccess(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// A null list attaches no parameters. commandType tells whether commandText is SQL text or
        /// the name of a stored procedure.
        /// </summary>
        private static DbCommand GetCommand(DbConnection connection, string commandText, List<DbParameter> parameters, CommandType commandType)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters.ToArray());
            }
            return command;
        }

        /// <summary>
        /// The connection closes when the returned reader is closed.
        /// </summary>
        public DbDataReader GetDataReader(string commandText, List<DbParameter> parameters, CommandType commandType)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            return GetCommand(connection, commandText, parameters, commandType).ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Returns the number of rows affected as SQL Server reports it, or -1 for statements such
        /// as DDL that affect no rows. The using block closes the connection even when the command
        /// throws.
        /// </summary>
        public int ExecuteNonQuery(string commandText, List<DbParameter> parameters, CommandType commandType)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return GetCommand(connection, commandText, parameters, commandType).ExecuteNonQuery();
            }
        }
    }
}
