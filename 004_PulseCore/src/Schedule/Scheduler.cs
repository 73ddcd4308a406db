/*
 * Pending actions are kept in a dictionary keyed by action id, and each entry holds its stored row
 * and a one-shot timer. Every change to the dictionary happens under a lock on it. ScheduleAction
 * inserts or updates the row and arms a timer, and Start arms timers for the rows read back from
 * the database. Cancel and UpdateActions drop entries and their rows. When a timer fires, Run
 * removes the entry and deletes its row, then executes the action outside the lock. Timer
 * callbacks run on thread-pool threads.
 */
namespace Pulse.Core.Schedule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Pulse.Core.Log;
    using Pulse.Core.Repositories;
    using Pulse.Core.Rules;
    using Pulse.Core.Rules.Actions;

    /// <summary>
    /// Runs actions at their scheduled time. Each pending action has one row in scheduled_actions
    /// (by action id), so the schedule outlives a restart.
    /// </summary>
    public class Scheduler
    {
        private readonly Database _database;
        private readonly Logger _logger;
        /// <summary>
        /// Holds at most one entry per action id. The dictionary is also the lock object for all
        /// scheduler state.
        /// </summary>
        private readonly Dictionary<Guid, PendingAction> _pendingActions = new Dictionary<Guid, PendingAction>();

        private class PendingAction
        {
            public ScheduledAction ScheduledAction;
            public IAction Action;
            public Timer Timer;
        }

        public Scheduler(Database database, Logger logger)
        {
            _database = database;
            _logger = logger;
        }

        /// <summary>
        /// Arms the stored rows again against the rules' actions; a row whose action is gone is
        /// deleted, an overdue one runs at once.
        /// </summary>
        public void Start(IEnumerable<IAction> actions)
        {
            // Grouping first makes duplicate ids harmless where ToDictionary alone would throw;
            // the first action with a given id wins.
            var actionsById = actions.GroupBy(a => a.Id).ToDictionary(g => g.Key, g => g.First());
            foreach (var scheduledAction in _database.GetScheduledActions())
            {
                if (actionsById.TryGetValue(scheduledAction.ActionId, out var action))
                {
                    _logger.LogToFile($"Restoring scheduled action [{action.Type}] at {scheduledAction.TimeToExecute}.", LogLevel.Info);
                    Arm(scheduledAction, action);
                }
                else
                {
                    _database.Delete(scheduledAction);
                }
            }
        }

        public void ScheduleAction(IAction action, DateTime? timeToExecute, TriggerInfo triggerInfo)
        {
            if (timeToExecute == null)
            {
                // This goes through Log rather than LogToFile, so the warning reaches the display
                // as well. Nothing is stored.
                _logger.Log($"Action [{action.Type}] has no time to be scheduled at and will not run.", LogLevel.Warning);
                return;
            }

            // Arm takes the same lock again. Monitor locks are reentrant, so the nested lock does
            // not block.
            lock (_pendingActions)
            {
                var now = DateTime.Now;
                // Scheduling an action that is already pending reschedules it: the row is updated
                // in place under its existing DatabaseId, and no second row is added.
                if (_pendingActions.TryGetValue(action.Id, out var pending))
                {
                    // The old timer is disposed before re-arming. A callback that was already
                    // queued can still fire, and Run's identity check turns it away.
                    pending.Timer.Dispose();
                    pending.ScheduledAction.TimeToExecute = timeToExecute.Value;
                    pending.ScheduledAction.TriggerInfo = triggerInfo;
                    pending.ScheduledAction.Updated = now;
                    _database.Update(pending.ScheduledAction);
                    Arm(pending.ScheduledAction, action);
                }
                else
                {
                    var scheduledAction = new ScheduledAction
                    {
                        ActionId = action.Id,
                        TimeToExecute = timeToExecute.Value,
                        Created = now,
                        Updated = now,
                        TriggerInfo = triggerInfo,
                    };
                    // Add is called before Arm, so the row exists before its timer can fire and
                    // delete it.
                    _database.Add(scheduledAction);
                    Arm(scheduledAction, action);
                }
            }

            _logger.Log($"Action [{action.Type}] scheduled at {timeToExecute}.", LogLevel.Info);
        }

        /// <summary>
        /// Pending actions found among the given ones run that (edited) action when due; the others
        /// are cancelled.
        /// </summary>
        public void UpdateActions(IEnumerable<IAction> actions)
        {
            lock (_pendingActions)
            {
                // ToList takes a snapshot, because Cancel removes entries from the dictionary
                // while the loop runs.
                foreach (var pending in _pendingActions.Values.ToList())
                {
                    var action = actions.FirstOrDefault(a => a.Id == pending.Action.Id);
                    if (action != null)
                    {
                        // The timer and the row are kept; only the action object is swapped for
                        // the edited one, matched by id.
                        pending.Action = action;
                    }
                    else
                    {
                        Cancel(pending.Action.Id);
                    }
                }
            }
        }

        /// <summary>
        /// An id with no pending entry does nothing.
        /// </summary>
        public void Cancel(Guid actionId)
        {
            lock (_pendingActions)
            {
                if (_pendingActions.TryGetValue(actionId, out var pending))
                {
                    pending.Timer.Dispose();
                    _pendingActions.Remove(actionId);
                    _database.Delete(pending.ScheduledAction);
                    _logger.Log($"Scheduled action [{pending.Action.Type}] cancelled.", LogLevel.Info);
                }
            }
        }

        private void Arm(ScheduledAction scheduledAction, IAction action)
        {
            lock (_pendingActions)
            {
                var pending = new PendingAction { ScheduledAction = scheduledAction, Action = action };
                // The delay is measured from now. For example, a time of 10:05 at 10:00 gives 5
                // minutes, while a time of 09:55 at 10:00 gives minus 5 minutes, which is clamped
                // to zero so that the action runs at once.
                var dueTime = scheduledAction.TimeToExecute - DateTime.Now;
                // An infinite period makes the timer fire once.
                pending.Timer = new Timer(state => Run(pending), null, dueTime < TimeSpan.Zero ? TimeSpan.Zero : dueTime, Timeout.InfiniteTimeSpan);
                // The indexer replaces any earlier entry for the action, which leaves that entry's
                // timer callback stale.
                _pendingActions[action.Id] = pending;
            }
        }

        private void Run(PendingAction pending)
        {
            lock (_pendingActions)
            {
                // A callback whose entry was cancelled, or replaced by rescheduling, finds a
                // different entry or none at all and returns without running.
                if (!_pendingActions.TryGetValue(pending.Action.Id, out var current) || current != pending)
                {
                    return;
                }
                _pendingActions.Remove(pending.Action.Id);
                pending.Timer.Dispose();
                // The row is deleted before the action runs, so the action is not restored on the
                // next Start even if it throws.
                _database.Delete(pending.ScheduledAction);
            }

            _logger.Log($"Running scheduled action [{pending.Action.Type}].", LogLevel.Info);
            // Execute is called outside the lock, so a slow action does not block scheduling. An
            // exception from it is not caught here.
            pending.Action.Execute(pending.ScheduledAction.TriggerInfo);
        }
    }
}
