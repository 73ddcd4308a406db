/*
 * A rule is read from and written back to XML with FromXml and ToXml. Its conditions and actions
 * are made by type through CreateCondition and CreateAction, which return null for unknown types.
 * Both FromXml and the rule editor use those factories. The copying constructor clones each part.
 */
namespace Pulse.Core.Rules
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Pulse.Core.Extensions;
    using Pulse.Core.Log;
    using Pulse.Core.Rules.Actions;
    using Pulse.Core.Rules.Conditions;

    /// <summary>
    /// A named list of conditions and the actions that run when they hold; one rule element of
    /// Rules.xml.
    /// </summary>
    public class Rule
    {
        private readonly Logger _logger;

        /// <summary>
        /// These initial values stay when the XML lacks the matching attributes, because FromXml
        /// passes them as the fallbacks.
        /// </summary>
        public string Name { get; set; } = "";
        public bool IsEnabled { get; set; } = true;
        public List<ICondition> Conditions { get; set; } = new List<ICondition>();
        public List<IAction> Actions { get; set; } = new List<IAction>();

        public Rule(Logger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A copy with cloned conditions and actions, so editing it leaves the source unchanged.
        /// </summary>
        public Rule(Rule rule, Logger logger) : this(logger)
        {
            Name = rule.Name;
            IsEnabled = rule.IsEnabled;
            // Each part is cloned, so conditions and actions can be edited on the copy without
            // touching the source rule's objects.
            Conditions = rule.Conditions.Select(condition => condition.Clone()).ToList();
            Actions = rule.Actions.Select(action => action.Clone()).ToList();
        }

        public void FromXml(XElement ruleElement)
        {
            Name = ruleElement.GetStringAttribute("name", Name);
            IsEnabled = ruleElement.GetBoolAttribute("enabled", IsEnabled);

            // The lists are cleared before reading, so calling FromXml again replaces the parts
            // instead of adding to them.
            Conditions.Clear();
            // A missing conditions element gives an empty sequence, and the rule ends up with no
            // conditions.
            foreach (var conditionElement in ruleElement.Element("conditions")?.Elements("condition") ?? Enumerable.Empty<XElement>())
            {
                // A missing or unknown type attribute maps to Unknown. CreateCondition then logs
                // and returns null, and the element is dropped, so a later ToXml no longer writes
                // it.
                var condition = CreateCondition(conditionElement.GetEnumAttribute("type", ConditionType.Unknown));
                // Only a known type gets to read the rest of its element.
                if (condition != null)
                {
                    condition.FromXml(conditionElement);
                    Conditions.Add(condition);
                }
            }

            Actions.Clear();
            foreach (var actionElement in ruleElement.Element("actions")?.Elements("action") ?? Enumerable.Empty<XElement>())
            {
                var action = CreateAction(actionElement.GetEnumAttribute("type", ActionType.Unknown));
                if (action != null)
                {
                    action.FromXml(actionElement);
                    Actions.Add(action);
                }
            }
        }

        public XElement ToXml()
        {
            // This produces the element that FromXml reads. For example, an enabled rule named "A"
            // with no parts becomes <rule name="A" enabled="true"><conditions /><actions
            // /></rule>, since XAttribute writes booleans as lowercase true or false.
            return new XElement("rule",
                new XAttribute("name", Name),
                new XAttribute("enabled", IsEnabled),
                new XElement("conditions", Conditions.Select(condition => condition.ToXml())),
                new XElement("actions", Actions.Select(action => action.ToXml())));
        }

        /// <summary>
        /// A new condition of the type (null for an unknown one); the rule wizard adds parts with it.
        /// </summary>
        public ICondition CreateCondition(ConditionType type)
        {
            // Each call returns a new object, so callers own it. AddCondition in the editor relies
            // on this to add a fresh part.
            switch (type)
            {
                case ConditionType.CpMessageType: return new CpMessageTypeCondition();
                case ConditionType.EventFrequency: return new EventFrequencyCondition();
                case ConditionType.PoundCode: return new PoundCodeCondition();
                case ConditionType.RecurringTime: return new RecurringTimeCondition();
                default:
                    // The rule's current Name goes into the log line. During FromXml the name has
                    // already been read by this point.
                    _logger.LogToFile($"Skipping unknown condition type [{type}] of rule [{Name}].", LogLevel.Warning);
                    return null;
            }
        }

        public IAction CreateAction(ActionType type)
        {
            switch (type)
            {
                // Only this action type is given the logger.
                case ActionType.SendEbridgeMessage: return new SendEbridgeMessageAction(_logger);
                case ActionType.SendEbridgeReport: return new SendEbridgeReportAction();
                case ActionType.StopProcessingRules: return new StopProcessingRulesAction();
                default:
                    _logger.LogToFile($"Skipping unknown action type [{type}] of rule [{Name}].", LogLevel.Warning);
                    return null;
            }
        }
    }
}
