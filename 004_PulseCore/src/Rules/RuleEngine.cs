/*
 * Checks each incoming event against the enabled rules in list order and runs the actions of each
 * rule it triggers. For every rule it first wires the Database, repository and associated
 * condition into the rule's first frequency condition, then asks each condition for true, false or
 * null. A false blocks the rule, and at least one true is needed to trigger it. Actions run at
 * once or go to the Scheduler, and a triggered rule with a stop-processing action ends evaluation.
 * IsIgnorableEvent separately tracks which clearable CP message types are currently set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pulse.Core.Events;
using Pulse.Core.Log;
using Pulse.Core.Repositories;
using Pulse.Core.Rules.Conditions;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Entities;
using Pulse.Core.Schedule;

namespace Pulse.Core.Rules
{
    class RuleEngine
    {
        readonly List<Rule> _rules;
        readonly Database _database;
        readonly XmlRuleRepository _ruleRepository;
        readonly Logger _logger;
        readonly Scheduler _scheduler;

        /// <summary>
        /// Holds the CP message types that have been seen set and not yet cleared; IsIgnorableEvent
        /// adds and removes the entries.
        /// </summary>
        readonly List<CpMessageType> _setCpMessageTypes = new List<CpMessageType>();

        public RuleEngine(List<Rule> rules, Database database, XmlRuleRepository ruleRepository, Logger logger, Scheduler scheduler)
        {
            _rules = rules;
            _database = database;
            _ruleRepository = ruleRepository;
            _logger = logger;
            _scheduler = scheduler;
        }

        public void EvaluateConditionsAndExecuteActions(IEvent anEvent)
        {
            foreach (var rule in _rules)
            {
                if (rule.IsEnabled == false)
                {
                    continue;
                }

                // Runs on every event, so the frequency condition has its services before
                // IsTriggeredBy is called.
                ConfigureEventFrequencyCondition(rule);

                var triggerInfo = IsRuleTriggeredByEvent(rule, anEvent);
                if (triggerInfo != null)
                {
                    _logger.Log($"Rule [{rule.Name}] has been triggered.", LogLevel.Info);
                    ExecuteActions(rule, triggerInfo);

                    if (rule.Actions.Any(action => action.Type == ActionType.StopProcessingRules))
                    {
                        _logger.Log("Stopped processing more rules.", LogLevel.Info);
                        return;
                    }
                }
            }
        }

        void ConfigureEventFrequencyCondition(Rule rule)
        {
            // Only the first frequency condition and the first CP message or pound code condition
            // in the rule are paired.
            var condition = rule.Conditions.FirstOrDefault(c => c.Type == ConditionType.EventFrequency);
            if (condition == null)
            {
                return;
            }
            (condition as EventFrequencyCondition).Database = _database;
            (condition as EventFrequencyCondition).RuleRepository = _ruleRepository;
            (condition as EventFrequencyCondition).AssociatedCondition =
                rule.Conditions.FirstOrDefault(c => c.Type == ConditionType.CpMessageType || c.Type == ConditionType.PoundCode);
        }

        TriggerInfo IsRuleTriggeredByEvent(Rule rule, IEvent anEvent)
        {
            TriggerInfo triggerInfo = null;

            foreach (var condition in rule.Conditions)
            {
                // Example: a CP message condition returning true plus a recurring condition
                // returning null gives a trigger. If a frequency condition returns false, the
                // method returns null at once and skips the remaining conditions.
                var isTriggered = condition.IsTriggeredBy(anEvent);
                if (isTriggered == false)
                {
                    return null;
                }
                if (isTriggered == true)
                {
                    _logger.Log($"{rule.Name}'s {condition.DisplayName} condition has been triggered by {anEvent.DisplayName} event.", LogLevel.Info);
                    triggerInfo = new TriggerInfo {TriggerEvent = anEvent};
                }
            }

            return triggerInfo;
        }

        public void ExecuteActions(Rule rule, TriggerInfo triggerInfo)
        {
            foreach (var action in rule.Actions)
            {
                DateTime? scheduledTime;
                // NeedsToBeScheduled decides for each action separately; a scheduled action
                // receives the time it returns and the same TriggerInfo.
                if (action.NeedsToBeScheduled(out scheduledTime))
                {
                    _scheduler.ScheduleAction(action, scheduledTime, triggerInfo);
                }
                else
                {
                    action.Execute(triggerInfo);
                }
            }
        }

        public bool IsIgnorableEvent(IEvent anEvent)
        {
            if (anEvent.EventType != EventType.CpMessage)
            {
                return false;
            }

            var cpMessageEvent = anEvent as CpMessageEvent;
            // Messages that cannot be cleared are never treated as duplicates.
            if (cpMessageEvent.CanBeCleared == false)
            {
                return false;
            }

            if (cpMessageEvent.IsCleared)
            {
                // A clear removes the type, so the next set event of that type is processed again.
                _setCpMessageTypes.Remove(cpMessageEvent.CpMessage.Type);
                return false;
            }

            if (_setCpMessageTypes.Contains(cpMessageEvent.CpMessage.Type))
            {
                // ignore duplicate SET events
                _logger.Log($"Ignoring duplicate set message [{cpMessageEvent.CpMessage.Type}]", LogLevel.Info);
                return true;
            }

            _setCpMessageTypes.Add(cpMessageEvent.CpMessage.Type);
            return false;
        }
    }
}
