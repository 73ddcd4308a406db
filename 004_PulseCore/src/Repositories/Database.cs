/*
 * Keeps the application's SQLite store of message events, pound-code events and scheduled actions.
 * The constructor sets the file path, logs the SQLite version, reads user_version, creates any
 * missing tables, applies schema upgrades and purges old events, in that order. Reads compose
 * parameterised SELECTs, run them through SqliteDatabase and turn each row dictionary back into an
 * event or ScheduledAction, while inserts take their SQL text and parameters from the object being
 * stored. Scheduled actions point at their trigger event by type and row id, which a second query
 * resolves when actions are loaded.
 */
namespace Pulse.Core.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Pulse.Core.Events;
    using Pulse.Core.Extensions;
    using Pulse.Core.Log;
    using Pulse.Core.Rules;
    using Pulse.Core.Rules.Entities;
    using Pulse.Core.Schedule;
    using Pulse.Core.Utilities;

    public class Database
    {
        private readonly Logger _logger;
        /// <summary>
        /// Opens a fresh connection per call, so this class keeps no connection state of its own.
        /// </summary>
        private readonly SqliteDatabase _sqliteDatabase;

        /// <summary>
        /// How many days of events to keep in the database
        /// </summary>
        private const int NUMBER_OF_DAYS_TO_KEEP_EVENTS = 60;

        /// <summary>
        /// Convention is to use this field to hold the database format version.
        /// This version format allows future versions of the software that may
        /// need updates to the database table definitions for new features.
        /// The version number is contained in the database file and hence
        /// stays with the file instead of file versions for code that may or may not change.
        /// </summary>
        private int _userVersion = -1;

        public Database(Logger logger)
        {
            _logger = logger;
            _sqliteDatabase = new SqliteDatabase(logger);
            this.Initialize();
        }

        private void Initialize()
        {
            _logger.LogToFile("Initializing database...", LogLevel.Info);
            // The path must be set before any query below runs, since each query opens a
            // connection from it.
            string databasePath = Path.Combine(Paths.GetAppDataDirectory(), "Database.sqlite");
            _sqliteDatabase.Initialize(databasePath);

            // Its return value is only logged; the call has no other effect on startup.
            this.GetSqliteVersion();
            // A freshly created SQLite file reports user_version 0, which is what triggers the
            // version 1 upgrade.
            _userVersion = this.GetUserVersion();

            // This should always be run in case a component of the application fails to run.
            this.CreateTables();

            // This should be run right after CreateTables() to ensure all tables exist before trying to update them if necessary.
            this.UpdateDatabase();

            // This should be run after all tables have been modified as per the possible UpdateDatabase() method call.
            this.PerformMaintenance();
        }

        public void DeleteAllEvents()
        {
            // Only the two event tables are emptied; scheduled_actions rows are kept.
            _sqliteDatabase.ExecuteNonQuery("DELETE FROM [cp_message_events];");
            _sqliteDatabase.ExecuteNonQuery("DELETE FROM [pound_code_events];");
        }

        public void PerformMaintenance()
        {
            // Example: run at noon today with 60 days kept, the cutoff is noon sixty days earlier,
            // and events stamped before it are deleted.
            DateTime cutoffTime = DateTime.Now - TimeSpan.FromDays(NUMBER_OF_DAYS_TO_KEEP_EVENTS);

            this.DeleteOldEvents(cutoffTime, "cp_message_events");
            this.DeleteOldEvents(cutoffTime, "pound_code_events");
        }

        /// <summary>
        /// Deletes events older than the cutOffTime from any table that has a "time" column.
        /// </summary>
        /// <param name="cutOffTime"></param>
        /// <param name="tableName"></param>
        private void DeleteOldEvents(DateTime cutOffTime, string tableName)
        {
            // The table name is formatted into the text because SQL parameters cannot name tables;
            // only the cutoff is bound. Stored times were also written by binding DateTime
            // parameters, so both sides of the comparison use the same text form.
            string sqlText = string.Format(@"DELETE FROM [{0}] 
                WHERE [time] < @cutOffTime;", tableName);
            var parameters = new Dictionary<string, object>
            {
                {"cutOffTime", cutOffTime},
            };
            _sqliteDatabase.ExecuteNonQuery(sqlText, parameters);
        }

        /// <summary>
        /// A convenient way to get the SQLite version for logging purposes. This is not necessary 
        /// for the application functionality but helps us know what version of SQLite is running.
        /// </summary>
        private string GetSqliteVersion()
        {
            string sqlText = "SELECT SQLITE_VERSION()";
            string version = "";

            // If the query fails the version stays empty and an empty string is logged.
            if (_sqliteDatabase.ExecuteScalar(sqlText, null, out object result))
            {
                version = Convert.ToString(result);
            }

            _logger.LogToFile($"SQLite version : {version}", LogLevel.Info);
            return version;
        }

        /// <summary>
        /// Returns the user_version value from the database.
        /// user_version is part of the database file and never
        /// written unless explicitly called by SetUserVersion().
        /// </summary>
        /// <returns></returns>
        private int GetUserVersion()
        {
            int userVersion = -1;

            string sqlText = "PRAGMA user_version";

            if (_sqliteDatabase.ExecuteScalar(sqlText, null, out object resultValue))
            {
                userVersion = Conversion.StringToInt(Convert.ToString(resultValue), 0);
            }

            _logger.LogToFile($"Database user_version: {userVersion}", LogLevel.Info);
            return userVersion;
        }

        /// <summary>
        /// Sets or updates the database user_version to the provided value.
        /// user_version is part of the database file and never
        /// written unless explicitly called by this method.
        /// </summary>
        /// <param name="userVersion"></param>
        private void SetUserVersion(int userVersion)
        {
            // The version is concatenated into the text; since it is an int, the statement can
            // only carry a number.
            string sqlText = "PRAGMA user_version = " + userVersion;

            if (_sqliteDatabase.ExecuteNonQuery(sqlText, null))
            {
                // The cached value changes only after the write succeeds, so it matches what the
                // file holds.
                _userVersion = userVersion;
                _logger.LogToFile($"Database user_version set to: {userVersion}", LogLevel.Info);
            }
            else
            {
                _logger.Log($"Error setting database user_version set to: {userVersion}", LogLevel.Error);
            }
        }

        /// <summary>
        /// Creates all tables.
        /// </summary>
        private void CreateTables()
        {
            // IF NOT EXISTS lets this run on every start without touching existing tables or their
            // data.
            const string cpMessageEventTable =  @"CREATE TABLE IF NOT EXISTS [cp_message_events] (
                [id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,

                [cp_message_id] INTEGER NOT NULL,
                [cp_message_name] TEXT NOT NULL,

                [is_set] BOOL NOT NULL,
                [time] TEXT NOT NULL                          
                )";
            _sqliteDatabase.ExecuteNonQuery(cpMessageEventTable);

            const string poundCodeEventTable =  @"CREATE TABLE IF NOT EXISTS [pound_code_events] (
                [id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,

                [pound_code_id] INTEGER NOT NULL,
                [pound_code_name] TEXT NOT NULL,

                [time] TEXT NOT NULL                          
                )";
            _sqliteDatabase.ExecuteNonQuery(poundCodeEventTable);

            // The trigger_event_type and trigger_event_id columns are absent here; UpdateDatabase
            // adds them, so new and old files end up with the same columns.
            const string scheduledActionsTable = @"CREATE TABLE IF NOT EXISTS [scheduled_actions] (
                [id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,

                [action_id] TEXT,
                [time_to_execute] TEXT NOT NULL,

                [created] TEXT NOT NULL,                          
                [updated] TEXT NOT NULL                          
                )";
            _sqliteDatabase.ExecuteNonQuery(scheduledActionsTable);
        }

        /// <summary>
        /// Version 1 adds trigger event columns to the scheduled_actions table.
        /// </summary>
        private void UpdateDatabase()
        {
            // Example: a new file reads 0, gets both columns added with default 0 and is stamped
            // 1; at version 1 this block is skipped.
            if (_userVersion == 0)
            {
                _sqliteDatabase.ExecuteNonQuery("ALTER TABLE [scheduled_actions] ADD COLUMN [trigger_event_type] INTEGER DEFAULT 0;");
                _sqliteDatabase.ExecuteNonQuery("ALTER TABLE [scheduled_actions] ADD COLUMN [trigger_event_id] INTEGER DEFAULT 0;");
                SetUserVersion(1);
            }
        }

        /// <summary>
        /// Adds an event to the database.
        /// After a successful add, event Id is set to the new value.
        /// </summary>
        /// <param name="anEvent"></param>
        /// <returns></returns>
        public bool Add(IEvent anEvent)
        {
            // The event supplies its own table-specific INSERT; for CpMessageEvent it ends in
            // SELECT last_insert_rowid(), so the scalar returned is the new row id.
            string sqlText = anEvent.GetInsertSqlText();
            Dictionary<string, object> parameters = anEvent.GetInsertSqlParameters();

            if (_sqliteDatabase.ExecuteScalar(sqlText, parameters, out object result))
            {
                // DatabaseId is set only on success; on failure the event keeps its previous id.
                anEvent.DatabaseId = Convert.ToInt32(result);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the number of matching events that are later than the start time.
        /// </summary>
        /// <param name="cpMessages"></param>
        /// <param name="startTime"></param>
        /// <param name="latestEventTime"></param>
        /// <returns></returns>
        public int GetEventCount(List<CpMessage> cpMessages, DateTime startTime, out DateTime? latestEventTime)
        {
            // Cleared before any early return, so callers see null whenever no matching row is
            // read.
            latestEventTime = null;

            // An empty list would make ToSql return an empty string and the WHERE clause "() AND"
            // invalid, so this returns 0 without querying.
            if (cpMessages.Count == 0)
            {
                return 0;
            }

            // The OR list is parenthesised so it is evaluated before the AND conditions; only rows
            // that are set and newer than startTime count.
            string sqlText = $@"SELECT * FROM [cp_message_events] 
                WHERE                             
                    ({ToSql(cpMessages)}) AND
                    [time] > @start_time AND
                    [is_set] = 1;";

            var parameters = new Dictionary<string, object>();
            for (var i = 0; i < cpMessages.Count; i++)
            {
                // Parameter names are numbered to match the placeholders ToSql writes for the same
                // index.
                parameters.Add($"cp_message_id_{i}", cpMessages[i].Type);
            }
            parameters.Add("start_time", startTime);

            if (_sqliteDatabase.ExecuteReader(sqlText, parameters, out var rows))
            {
                if (rows.Count > 0)
                {
                    // latestEventTime is taken from the last row returned; if that row's message
                    // type no longer resolves, it stays null.
                    CpMessageEvent cpMessageEvent = this.RowToCpMessageEvent(rows.Last());
                    latestEventTime = cpMessageEvent?.Time;
                }

                // Returns the number of matching rows; a failed query returns 0, the same as no
                // matches.
                return rows.Count;
            }

            return 0;
        }

        private string ToSql(List<CpMessage> cpMessages)
        {
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < cpMessages.Count; i++)
            {
                string or = i == 0 ? "" : " OR ";
                stringBuilder.Append($"{or}[cp_message_id] = @cp_message_id_{i}");
            }

            return stringBuilder.ToString();
        }
        
        private CpMessageEvent RowToCpMessageEvent(Dictionary<string, object> row)
        {
            // An id not defined in CpMessageType becomes Unknown, and FromCpMessage may then
            // return null, which is passed back to the caller.
            CpMessageType messageType = Convert.ToInt32(row["cp_message_id"]).ToEnum(CpMessageType.Unknown);
            CpMessageEvent cpMessageEvent = CpMessageEvent.FromCpMessage(messageType);
            if (cpMessageEvent != null)
            {
                cpMessageEvent.DatabaseId = Convert.ToInt32(row["id"]);
                // is_set is read as an integer first and then turned into a bool, so 1 gives true
                // and 0 gives false.
                cpMessageEvent.IsSet = Convert.ToBoolean(Convert.ToInt32(row["is_set"]));
                // The stored time text is parsed back with DateTime.Parse, which throws if the
                // text is not a date.
                cpMessageEvent.Time = DateTime.Parse((string) row["time"]);
            }

            return cpMessageEvent;
        }

        /// <summary>
        /// Gets the number of matching events that are later than the start time.
        /// </summary>
        /// <param name="poundCodes"></param>
        /// <param name="startTime"></param>
        /// <param name="latestEventTime"></param>
        /// <returns></returns>
        public int GetEventCount(List<PoundCode> poundCodes, DateTime startTime, out DateTime? latestEventTime)
        {
            latestEventTime = null;

            if (poundCodes.Count == 0)
            {
                return 0;
            }

            // Same shape as the message query but without an is_set filter, since pound-code rows
            // have no such column.
            string sqlText = $@"SELECT * FROM [pound_code_events] 
                WHERE                             
                    ({ToSql(poundCodes)}) AND
                    [time] > @start_time;";

            var parameters = new Dictionary<string, object>();
            for (var i = 0; i < poundCodes.Count; i++)
            {
                parameters.Add($"pound_code_id_{i}", poundCodes[i].Type);
            }
            parameters.Add("start_time", startTime);

            if (_sqliteDatabase.ExecuteReader(sqlText, parameters, out var rows))
            {
                if (rows.Count > 0)
                {
                    PoundCodeEvent poundCodeEvent = this.RowToPoundCodeEvent(rows.Last());
                    latestEventTime = poundCodeEvent?.Time;
                }

                return rows.Count;
            }

            return 0;
        }

        private string ToSql(List<PoundCode> poundCodes)
        {
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < poundCodes.Count; i++)
            {
                string or = i == 0 ? "" : " OR ";
                stringBuilder.Append($"{or}[pound_code_id] = @pound_code_id_{i}");
            }

            return stringBuilder.ToString();
        }
        
        private PoundCodeEvent RowToPoundCodeEvent(Dictionary<string, object> row)
        {
            // As for messages, an undefined id becomes Unknown and FromPoundCode may return null.
            PoundCodeType poundCodeType = Convert.ToInt32(row["pound_code_id"]).ToEnum(PoundCodeType.Unknown);
            PoundCodeEvent poundCodeEvent = PoundCodeEvent.FromPoundCode(poundCodeType);
            if (poundCodeEvent != null)
            {
                poundCodeEvent.DatabaseId = Convert.ToInt32(row["id"]);
                poundCodeEvent.Time = DateTime.Parse((string) row["time"]);
            }

            return poundCodeEvent;
        }

        public List<ScheduledAction> GetScheduledActions()
        {
            var scheduledActions = new List<ScheduledAction>();

            string sqlText = "SELECT * FROM [scheduled_actions];";
            // On a failed read the list comes back empty, the same as when no actions are stored.
            if (_sqliteDatabase.ExecuteReader(sqlText, null, out var rows))
            {
                foreach (Dictionary<string, object> row in rows)
                {
                    scheduledActions.Add(this.RowToScheduledAction(row));
                }
            }

            return scheduledActions;
        }

        private ScheduledAction RowToScheduledAction(Dictionary<string, object> row)
        {
            // Each row must hold a GUID string in action_id and parseable date text in the three
            // time columns; these parses throw otherwise.
            var scheduledAction = new ScheduledAction()
            {
                DatabaseId = Convert.ToInt32(row["id"]),
                ActionId = Guid.Parse((string) row["action_id"]),
                TimeToExecute = DateTime.Parse((string) row["time_to_execute"]),
                Created = DateTime.Parse((string) row["created"]),
                Updated = DateTime.Parse((string) row["updated"]),
            };

            // Both trigger columns come from the version 1 upgrade with default 0, so rows stored
            // before it read as type 0 and id 0; a type not defined in EventType becomes Unknown.
            var triggerEventType = Convert.ToInt32(row["trigger_event_type"]).ToEnum(EventType.Unknown);
            int triggerEventId = Convert.ToInt32(row["trigger_event_id"]);
            scheduledAction.TriggerInfo = this.GetTriggerInfo(triggerEventType, triggerEventId);

            return scheduledAction;
        }

        private TriggerInfo GetTriggerInfo(EventType eventType, int eventId)
        {
            // Unknown means the action has no trigger, so TriggerInfo is left null.
            if (eventType == EventType.Unknown)
            {
                return null;
            }

            var triggerInfo = new TriggerInfo();
            // Any other event type yields a TriggerInfo whose TriggerEvent is left at its default.
            if (eventType == EventType.CpMessage)
            {
                triggerInfo.TriggerEvent = this.GetCpMessageEvent(eventId);
            }
            else if (eventType == EventType.PoundCode)
            {
                triggerInfo.TriggerEvent = this.GetPoundCodeEvent(eventId);
            }

            return triggerInfo;
        }

        private CpMessageEvent GetCpMessageEvent(int eventId)
        {
            // id is the primary key, so the loop returns after at most one row.
            string sqlText = @"SELECT * FROM [cp_message_events] 
                WHERE [id] = @id;";
            var parameters = new Dictionary<string, object>
            {
                {"id", eventId}
            };

            if (_sqliteDatabase.ExecuteReader(sqlText, parameters, out var rows))
            {
                foreach (Dictionary<string, object> row in rows)
                {
                    return this.RowToCpMessageEvent(row);
                }
            }

            // Reached when the read fails or no row has that id.
            return null;
        }
        
        private PoundCodeEvent GetPoundCodeEvent(int eventId)
        {
            string sqlText = @"SELECT * FROM [pound_code_events] 
                WHERE [id] = @id;";
            var parameters = new Dictionary<string, object>
            {
                {"id", eventId}
            };

            if (_sqliteDatabase.ExecuteReader(sqlText, parameters, out var rows))
            {
                foreach (Dictionary<string, object> row in rows)
                {
                    return this.RowToPoundCodeEvent(row);
                }
            }

            return null;
        }

        /// <summary>
        /// Rows are matched by the action's GUID in string form, not by DatabaseId, so every row
        /// with that action_id is deleted.
        /// </summary>
        public void Delete(ScheduledAction scheduledAction)
        {
            string sqlText = @"DELETE FROM [scheduled_actions] 
                WHERE [action_id] = @action_id;";
            var parameters = new Dictionary<string, object>
            {
                {"action_id", scheduledAction.ActionId.ToString()}
            };
            _sqliteDatabase.ExecuteNonQuery(sqlText, parameters);
        }

        public bool Add(ScheduledAction scheduledAction)
        {
            string sqlText = scheduledAction.GetInsertSqlText();
            Dictionary<string, object> parameters = scheduledAction.GetInsertSqlParameters();

            // As with events, the action's own insert text decides what the scalar holds; on
            // success it is stored as DatabaseId.
            if (_sqliteDatabase.ExecuteScalar(sqlText, parameters, out object result))
            {
                scheduledAction.DatabaseId = Convert.ToInt32(result);
                return true;
            }

            return false;
        }

        public bool Update(ScheduledAction scheduledAction)
        {
            string sqlText = scheduledAction.GetUpdateSqlText();
            Dictionary<string, object> parameters = scheduledAction.GetUpdateSqlParameters();

            // Returns false only when the command fails; an update that matches no row still
            // returns true.
            return _sqliteDatabase.ExecuteNonQuery(sqlText, parameters);
        }
    }
}
