/*
 * A rule action of type StopProcessingRules with no behaviour of its own. Its copy constructor
 * does not copy Id, so Clone returns an instance with a new Id.
 */
namespace Pulse.Core.Rules.Actions
{
    public class StopProcessingRulesAction : ActionBase
    {
        public StopProcessingRulesAction()
        {
            Type = ActionType.StopProcessingRules;
        }

        public StopProcessingRulesAction(StopProcessingRulesAction action) : this()
        {

        }

        public override IAction Clone()
        {
            return new StopProcessingRulesAction(this);
        }
    }
}
