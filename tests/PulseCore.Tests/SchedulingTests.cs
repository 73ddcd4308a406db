/*
 * End-to-end tests of message actions held back by a send window: a pound-code rule is fed events
 * through OnReceivedEvent, and the tests then check the pending row in Database and the forwarding
 * files on disk. They cover a message being queued and sent when its window opens, repeated
 * triggers keeping a single row, and a row surviving a restart and running once it is overdue.
 * They also cover a row outliving an unreadable Rules.xml, and a row being kept or cancelled as
 * its rule is edited, loses its action or is deleted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Pulse.Core.Repositories;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Entities;
using Pulse.Core.Schedule;
using Xunit;

namespace Pulse.Core.Tests
{
    [Collection("Pulse home folders")]
    public class SchedulingTests : PulseHome
    {
        /// <summary>
        /// All seven weekdays, so only the time of day limits the window.
        /// </summary>
        private static readonly DayOfWeek[] EveryDay = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().ToArray();

        /// <summary>
        /// Only the time of day of after and before is kept, added to DateTime.MinValue; SendAsap
        /// is turned off so the window applies.
        /// </summary>
        private SendEbridgeMessageAction MessageSentBetween(DateTime after, DateTime before, params DayOfWeek[] days)
        {
            var action = NewMessage("%NAME%");
            action.Message.SendAsap = false;
            action.Message.SendAfter = DateTime.MinValue + after.TimeOfDay;
            action.Message.SendBefore = DateTime.MinValue + before.TimeOfDay;
            action.Message.SendOn = days.ToList();
            return action;
        }

        /// <summary>
        /// A 08:00 to 18:00 window on tomorrow's weekday only, so a trigger fired now is always
        /// scheduled for tomorrow at 08:00.
        /// </summary>
        private SendEbridgeMessageAction MessageSentTomorrow()
        {
            var tomorrow = DateTime.Today.AddDays(1);
            return MessageSentBetween(tomorrow.AddHours(8), tomorrow.AddHours(18), tomorrow.DayOfWeek);
        }

        /// <summary>
        /// SingleOrDefault gives null when nothing is pending and throws if more than one row
        /// exists, so it also checks the one-row rule.
        /// </summary>
        private ScheduledAction PendingRow() => new Database(Logger).GetScheduledActions().SingleOrDefault();

        [Fact]
        public async Task MessageOutsideItsWindow_IsScheduledAndSentWhenItsTimeComes()
        {
            // The window opens two seconds from now, so the event arrives before it and must be
            // scheduled rather than sent.
            var start = DateTime.Now.AddSeconds(2);
            var coreManager = StartWith(NewRule("Later", PoundCodeCondition(PoundCodeType.Reboot), MessageSentBetween(start, start.AddMinutes(1), EveryDay)));

            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));

            Assert.Empty(ForwardingFiles());
            // Compared at whole-second resolution, so sub-second parts of the stored time do not
            // matter.
            Assert.Equal(start.ToString("HH:mm:ss"), PendingRow().TimeToExecute.ToString("HH:mm:ss"));
            Assert.Single(await WaitForForwardingFiles(1, 8000));
            // Dropping start's milliseconds lets a send in the same second as start pass; sending
            // before that second fails.
            Assert.True(DateTime.Now >= start.AddMilliseconds(-start.Millisecond));
            Assert.Null(PendingRow());
        }

        [Fact]
        public void ScheduledMessage_KeepsOnePendingRowPerAction()
        {
            var coreManager = StartWith(NewRule("Tomorrow", PoundCodeCondition(PoundCodeType.Reboot), MessageSentTomorrow()));

            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));

            // Two triggers for the same action must still leave exactly one pending row.
            Assert.Single(new Database(Logger).GetScheduledActions());
        }

        [Fact]
        public async Task PendingMessage_OutlivesARestartAndRunsWithItsTriggerEventWhenOverdue()
        {
            StartWith(NewRule("Tomorrow", PoundCodeCondition(PoundCodeType.Reboot), MessageSentTomorrow()))
                .OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            var database = new Database(Logger);
            var row = PendingRow();
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(8), row.TimeToExecute);
            // Backdating the row by a minute makes it overdue, so the next start should run it at
            // once.
            row.TimeToExecute = DateTime.Now.AddMinutes(-1);
            database.Update(row);

            // Only the constructor runs here, and the test expects it alone to pick up the overdue
            // row.
            new CoreManager(Logger);

            var files = await WaitForForwardingFiles(1, 5000);
            // The %NAME% subject is expected to be filled from the stored trigger event.
            Assert.Contains("<subject>#REBOOT</subject>", System.IO.File.ReadAllText(files.Single()));
            Assert.Null(PendingRow());
        }

        [Fact]
        public async Task PendingMessage_OutlivesAStartWithAnUnreadableRulesXml()
        {
            StartWith(NewRule("Tomorrow", PoundCodeCondition(PoundCodeType.Reboot), MessageSentTomorrow()))
                .OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            var row = PendingRow();
            row.TimeToExecute = DateTime.Now.AddMinutes(-1);
            new Database(Logger).Update(row);
            var rulesXml = System.IO.File.ReadAllText(RulesXmlPath);
            // Truncated XML makes the rules unreadable on the next start.
            System.IO.File.WriteAllText(RulesXmlPath, "<rule_repository");

            new CoreManager(Logger);
            // The pending row must survive a start that could not load its rule.
            Assert.NotNull(PendingRow());

            // Once the saved rules are back, a further start runs the overdue row.
            System.IO.File.WriteAllText(RulesXmlPath, rulesXml);
            new CoreManager(Logger);
            Assert.Single(await WaitForForwardingFiles(1, 5000));
            Assert.Null(PendingRow());
        }

        [Fact]
        public void PendingMessage_IsCancelledWithItsDeletedRuleOrRemovedAction_AndKeptForAnEditedOne()
        {
            var edited = NewRule("Edited", PoundCodeCondition(PoundCodeType.Reboot), MessageSentTomorrow());
            var coreManager = StartWith(edited);
            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));

            // A renamed copy reported as edited keeps its pending message.
            var copy = new Rules.Rule(edited, Logger) { Name = "Edited again" };
            coreManager.Rules[0] = copy;
            coreManager.HandleEditedRule(copy);
            Assert.NotNull(PendingRow());

            var withoutAction = new Rules.Rule(copy, Logger);
            // Clearing the actions and reporting the edit cancels the row.
            withoutAction.Actions.Clear();
            coreManager.Rules[0] = withoutAction;
            coreManager.HandleEditedRule(withoutAction);
            Assert.Null(PendingRow());

            coreManager.Rules[0] = copy;
            // Putting back the rule and triggering again creates a new row, so the deletion case
            // starts from a pending message.
            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            Assert.NotNull(PendingRow());
            // The rule leaves the list before the deletion is reported.
            coreManager.Rules.Clear();
            coreManager.HandleDeletedRule(copy);
            Assert.Null(PendingRow());
        }
    }
}
