/*
 * A rule action of type SendEbridgeReport with no behaviour of its own. Its copy constructor does
 * not copy Id, so Clone returns an instance with a new Id.
 */
namespace Pulse.Core.Rules.Actions
{
    public class SendEbridgeReportAction : ActionBase
    {
        public SendEbridgeReportAction()
        {
            Type = ActionType.SendEbridgeReport;
        }
        
        public SendEbridgeReportAction(SendEbridgeReportAction action) : this()
        {

        }

        public override IAction Clone()
        {
            return new SendEbridgeReportAction(this);
        }
    }
}
