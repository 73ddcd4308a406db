/*
 * Maps one row of scheduled_actions to SQL. It supplies the statement texts and their parameter
 * values, keyed by name without the @ prefix, for inserting a new row and updating an existing one
 * by its id. The Scheduler fills these objects, and the Database runs them.
 */
namespace Pulse.Core.Schedule
{
    using System;
    using System.Collections.Generic;
    using Pulse.Core.Events;
    using Pulse.Core.Rules;

    /// <summary>
    /// A row of scheduled_actions: an action to run at TimeToExecute with the event that triggered
    /// it.
    /// </summary>
    public class ScheduledAction
    {
        public int DatabaseId { get; set; }
        public Guid ActionId { get; set; }
        public DateTime TimeToExecute { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public TriggerInfo TriggerInfo { get; set; }

        public string GetInsertSqlText()
        {
            // The statement ends by selecting last_insert_rowid(), SQLite's id for the row just
            // inserted, so one command both inserts the row and returns its id.
            return @"INSERT INTO [scheduled_actions] (
                    [action_id],
                    [time_to_execute],
                    [created],
                    [updated],
                    [trigger_event_type],
                    [trigger_event_id])
                VALUES (
                    @action_id,
                    @time_to_execute,
                    @created,
                    @updated,
                    @trigger_event_type,
                    @trigger_event_id);
                SELECT last_insert_rowid()";
        }

        public Dictionary<string, object> GetInsertSqlParameters()
        {
            // The guid is stored as its string form. A missing trigger or trigger event gives
            // EventType.Unknown as an int and event id 0, so both columns are always set.
            return new Dictionary<string, object>
            {
                { "action_id", ActionId.ToString() },
                { "time_to_execute", TimeToExecute },
                { "created", Created },
                { "updated", Updated },
                { "trigger_event_type", (int)(TriggerInfo?.TriggerEvent?.EventType ?? EventType.Unknown) },
                { "trigger_event_id", TriggerInfo?.TriggerEvent?.DatabaseId ?? 0 },
            };
        }

        /// <summary>
        /// Every column is rewritten. Created is written back with the value the object holds, so
        /// it is kept unchanged only if that value was loaded from the row.
        /// </summary>
        public string GetUpdateSqlText()
        {
            return @"UPDATE [scheduled_actions] SET
                    [action_id] = @action_id,
                    [time_to_execute] = @time_to_execute,
                    [created] = @created,
                    [updated] = @updated,
                    [trigger_event_type] = @trigger_event_type,
                    [trigger_event_id] = @trigger_event_id
                WHERE [id] = @id;";
        }

        public Dictionary<string, object> GetUpdateSqlParameters()
        {
            var parameters = GetInsertSqlParameters();
            // The id parameter feeds only the WHERE clause; DatabaseId must be the row's id, or no
            // row matches.
            parameters.Add("id", DatabaseId);
            return parameters;
        }
    }
}
