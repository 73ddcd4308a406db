/*
 * Maps core rule conditions and actions to the wizard view models that display and edit them. Each
 * Create overload switches on the object's Type and casts it with as to the matching class, so the
 * view model receives null if the object's class differs from the one its Type names.
 */
using System;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Components.Actions;
using Pulse.Gui.Rules.Components.Conditions;

namespace Pulse.Gui.Rules.Components
{
    internal class RuleComponentFactory
    {
        public static IRuleComponent Create(ICondition condition)
        {
            switch (condition.Type)
            {
                case ConditionType.CpMessageType:
                    return new CpMessageTypeConditionViewModel(condition as CpMessageTypeCondition);

                case ConditionType.PoundCode:
                    return new PoundCodeConditionViewModel(condition as PoundCodeCondition);

                case ConditionType.EventFrequency:
                    return new EventFrequencyConditionViewModel(condition as EventFrequencyCondition);

                case ConditionType.RecurringTime:
                    return new RecurringTimeConditionViewModel(condition as RecurringTimeCondition);

                default:
                    // Other condition types throw an ArgumentException that names the type.
                    throw new ArgumentException("Unknown condition type: " + condition.Type);
            }
        }

        /// <summary>
        /// Same pattern for actions: three action types are handled, and any other throws
        /// ArgumentException.
        /// </summary>
        public static IRuleComponent Create(IAction action)
        {
            switch (action.Type)
            {
                case ActionType.SendEbridgeMessage:
                    return new SendEbridgeMessageActionViewModel(action as SendEbridgeMessageAction);

                case ActionType.SendEbridgeReport:
                    return new SendEbridgeReportActionViewModel(action as SendEbridgeReportAction);

                case ActionType.StopProcessingRules:
                    return new StopProcessingRulesActionViewModel(action as StopProcessingRulesAction);

                default:
                    throw new ArgumentException("Unknown action type: " + action.Type);
            }
        }
    }
}
