/*
 * Thin wrapper over System.Data.SQLite that runs one statement per call on its own connection,
 * opened from the path given to Initialize and disposed when the call ends. Each Execute method
 * composes the command with bound parameters, catches any failure, logs it to file and display,
 * and reports success as a bool with the result in an out parameter. Readers copy every row into a
 * dictionary keyed by column name, so callers get plain data after the connection closes.
 */
namespace Pulse.Core.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using Pulse.Core.Log;

    internal class SqliteDatabase
    {
        private readonly Logger _logger;
        /// <summary>
        /// Empty until Initialize runs, so Initialize must be called before any Execute method.
        /// </summary>
        private string _connectionString = "";

        public SqliteDatabase(Logger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Initializes the SQLite "connection string" with the full path to the 
        /// database file.
        /// </summary>
        /// <param name="path"></param>
        public void Initialize(string path)
        {
            // The connection string is just the file path after a URI=file: prefix; no other
            // options are set.
            _connectionString = "URI=file:" + path;
            _logger.LogToFile("Message database path: " + path, LogLevel.Info);
        }

        /// <summary>
        /// Returns a set of rows the fulfilled the query text.
        /// Each row is a dictionary of column name/column values.
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="parameters"></param>
        /// <param name="rows"></param>
        /// <returns></returns>
        public bool ExecuteReader(string sqlText, Dictionary<string, object> parameters, out List<Dictionary<string, object>> rows)
        {
            // rows is null on any failure and an empty list when the query matches nothing, so
            // callers check the bool before using it.
            rows = null;
            using (var connection = new SQLiteConnection(_connectionString))
            {
                if (this.OpenConnection(connection) == false)
                {
                    return false;
                }

                using (var command = new SQLiteCommand(connection))
                {
                    try
                    {
                        this.ComposeCommand(command, sqlText, parameters);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // The list is created only once the reader is open, which keeps rows
                            // null if the command itself throws.
                            rows = new List<Dictionary<string, object>>();

                            while (reader.Read())
                            {
                                // Each row is copied out while the reader is positioned on it,
                                // since the reader is closed when the method returns.
                                rows.Add(this.ReaderToDictionary(reader));
                            }
                            // Returning inside the using blocks still disposes the reader, command
                            // and connection.
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception is logged and swallowed; control falls through to return
                        // false.
                        _logger.LogException(e, "Error reading from database.", LogTarget.FileAndDisplay);
                    }
                }

                connection.Close();
            }

            return false;
        }

        /// <summary>
        /// Every Execute method calls this first and returns false without running the command if
        /// it fails.
        /// </summary>
        private bool OpenConnection(SQLiteConnection connection)
        {
            try
            {
                connection.Open();
                return true;
            }
            catch (Exception e)
            {
                _logger.LogException(e, "Error opening database.", LogTarget.FileAndDisplay);
                return false;
            }
        }

        private Dictionary<string, object> ReaderToDictionary(SQLiteDataReader reader)
        {
            var dictionary = new Dictionary<string, object>();

            for (var i = 0; i < reader.FieldCount; i++)
            {
                // Values stay as the provider returned them, so callers convert them, as Database
                // does with Convert.ToInt32.
                dictionary.Add(reader.GetName(i), reader[i]);
            }

            return dictionary;
        }

        /// <summary>
        /// Executes a non query SQLite command.
        ///  - Insert
        ///  - Update
        ///  - Delete
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool ExecuteNonQuery(string sqlText, Dictionary<string, object> parameters = null)
        {
            // Discards the affected-row count for callers that only need success.
            return this.ExecuteNonQuery(sqlText, parameters, out _);
        }

        /// <summary>
        /// Executes a non query SQLite command.
        ///  - Insert
        ///  - Update
        ///  - Delete
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="parameters"></param>
        /// <param name="affectedRowCount"></param>
        /// <returns></returns>
        public bool ExecuteNonQuery(string sqlText, Dictionary<string, object> parameters, out int affectedRowCount)
        {
            // Stays 0 if the connection fails to open or the command throws.
            affectedRowCount = 0;
            using (var connection = new SQLiteConnection(_connectionString))
            {
                if (this.OpenConnection(connection) == false)
                {
                    return false;
                }

                using (var command = new SQLiteCommand(connection))
                {
                    try
                    {
                        this.ComposeCommand(command, sqlText, parameters);
                        // A statement that changes no rows still counts as success, with a count
                        // of 0.
                        affectedRowCount = command.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        _logger.LogException(e, "Error querying database.", LogTarget.FileAndDisplay);
                        return false;
                    }
                }

                connection.Close();
            }

            return true;
        }

        /// <summary>
        /// Executes a SQLite command and returns the first column of the first row.
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="parameters"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool ExecuteScalar(string sqlText, Dictionary<string, object> parameters, out object result)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                // -1 is what the caller sees in result whenever false is returned.
                result = -1;

                if (this.OpenConnection(connection) == false)
                {
                    return false;
                }

                using (var command = new SQLiteCommand(connection))
                {
                    try
                    {
                        this.ComposeCommand(command, sqlText, parameters);
                        // On success result may be null when the statement yields no rows;
                        // Database.Add then converts it with Convert.ToInt32, which turns null
                        // into 0.
                        result = command.ExecuteScalar();
                    }
                    catch (Exception e)
                    {
                        _logger.LogException(e, "Error reading value from database.", LogTarget.FileAndDisplay);
                        return false;
                    }
                }

                connection.Close();
            }

            return true;
        }

        private void ComposeCommand(SQLiteCommand command, string sqlText, Dictionary<string, object> parameters)
        {
            command.CommandText = sqlText;
            // Null means the statement has no parameters; keys are added as given, without the @
            // used in the SQL text.
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
            }
        }
    }
}
