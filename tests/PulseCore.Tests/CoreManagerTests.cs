/*
 * Drives CoreManager by passing events to OnReceivedEvent and reads the outcome from the
 * forwarding files written for message actions. These tests cover placeholder filling, set/clear
 * suppression, rule order with disabled and stop-processing rules, and frequency counts. They also
 * check that Rules.xml written by one CoreManager is read back by a new one, and that unknown
 * condition and action types are skipped on load. Rules, events and folders come from helpers in
 * PulseHome.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Pulse.Core.Rules.Entities;
using Xunit;

namespace Pulse.Core.Tests
{
    /// <summary>
    /// A shared collection keeps xUnit from running this class in parallel with other classes in
    /// "Pulse home folders".
    /// </summary>
    [Collection("Pulse home folders")]
    public class CoreManagerTests : PulseHome
    {
        [Fact]
        public void ConsoleMessage_RunsTheMessageAction_WritingTheForwardingFileWithPlaceholdersFilled()
        {
            // Placeholders are filled from the event. Per the assertions below, %NAME% becomes
            // "LOCAL_LINE_CARD_FAILED", %DESCRIPTION% becomes "Resource is unavailable. Line card
            // failed" and %ERROR_CODE% becomes "TRF01".
            var coreManager = StartWith(NewRule("Line card",
                CpMessageCondition(CpMessageType.LocalLineCardFailed),
                NewMessage("%NAME% failed", "%DESCRIPTION% (%ERROR_CODE%)")));
            var cpMessageEvent = CpMessageEvent(CpMessageType.LocalLineCardFailed);

            coreManager.OnReceivedEvent(null, cpMessageEvent);

            var quickMessage = XDocument.Load(ForwardingFiles().Single()).Root.Element("quick_message");
            Assert.Equal("NURSE1", quickMessage.Element("destinations").Value);
            Assert.Equal("LOCAL_LINE_CARD_FAILED failed", quickMessage.Element("subject").Value);
            Assert.Equal("Resource is unavailable. Line card failed (TRF01)", quickMessage.Element("body").Value);
            // A nonzero DatabaseId shows the event was stored while it was being handled.
            Assert.NotEqual(0, cpMessageEvent.DatabaseId);
        }

        [Fact]
        public void RepeatedSet_IsIgnoredUntilTheMessageIsCleared()
        {
            var coreManager = StartWith(NewRule("Line card", CpMessageCondition(CpMessageType.LocalLineCardFailed), NewMessage("set")));

            coreManager.OnReceivedEvent(null, CpMessageEvent(CpMessageType.LocalLineCardFailed));
            // The second set arrives while the message is still set, so no new file is written and
            // the count stays 1.
            coreManager.OnReceivedEvent(null, CpMessageEvent(CpMessageType.LocalLineCardFailed));
            Assert.Single(ForwardingFiles());

            coreManager.OnReceivedEvent(null, CpMessageEvent(CpMessageType.LocalLineCardFailed, isSet: false));
            // A clear (isSet: false) rearms the rule, so this set writes the second file and the
            // count goes from 1 to 2.
            coreManager.OnReceivedEvent(null, CpMessageEvent(CpMessageType.LocalLineCardFailed));
            Assert.Equal(2, ForwardingFiles().Length);
        }

        [Fact]
        public void CopyOfARuleBeingEdited_KeepsWhichMessagesCanBeCleared()
        {
            var rule = NewRule("Line card", CpMessageCondition(CpMessageType.LocalLineCardFailed), NewMessage("set"));

            // Builds a copy with the Rule copy constructor, as done for a rule being edited. Its
            // CanBeCleared flag must survive the copy.
            var copy = (Rules.Conditions.CpMessageTypeCondition)new Rules.Rule(rule, Logger).Conditions.Single();

            Assert.True(copy.CpMessages.Single().CanBeCleared);
        }

        [Fact]
        public void StopProcessingRule_RunsItsOwnActionsAndKeepsLaterRulesFromRunning()
        {
            var disabled = NewRule("Disabled", PoundCodeCondition(PoundCodeType.Reboot), NewMessage("disabled"));
            disabled.IsEnabled = false;
            // Traced in order: the disabled rule matches Reboot but is skipped, and "Other code"
            // does not match. "Stop" writes "first" and then halts processing, so "Later" never
            // runs and exactly one file exists.
            var coreManager = StartWith(
                disabled,
                NewRule("Other code", PoundCodeCondition(PoundCodeType.Config), NewMessage("other")),
                NewRule("Stop", PoundCodeCondition(PoundCodeType.Reboot), NewMessage("first"), new Rules.Actions.StopProcessingRulesAction()),
                NewRule("Later", PoundCodeCondition(PoundCodeType.Reboot), NewMessage("later")));

            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));

            var subject = XDocument.Load(ForwardingFiles().Single()).Root.Element("quick_message").Element("subject").Value;
            Assert.Equal("first", subject);
        }

        [Theory]
        [InlineData(TimeUnit.Hour)]
        [InlineData(TimeUnit.Year)]
        public void FrequencyCondition_FiresWhenItsCountOfStoredEventsIsReached(TimeUnit unit)
        {
            var rule = NewRule("Three reboots", PoundCodeCondition(PoundCodeType.Reboot), NewMessage("rebooted"));
            // Needs 3 matching stored events within 1 unit. The first two Reboot events write
            // nothing and the third fires, for both Hour and Year.
            rule.Conditions.Add(new Rules.Conditions.EventFrequencyCondition
            {
                EventCount = 3,
                TimeInterval = new TimeInterval { Count = 1, Unit = unit }
            });
            var coreManager = StartWith(rule);

            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            Assert.Empty(ForwardingFiles());

            coreManager.OnReceivedEvent(null, PoundCodeEvent(PoundCodeType.Reboot));
            Assert.Single(ForwardingFiles());
        }

        [Fact]
        public void SavedRules_AreReadBackByANewCoreManagerWithEveryConditionAndActionType()
        {
            var frequency = new Rules.Conditions.EventFrequencyCondition { EventCount = 4, TimeInterval = new TimeInterval { Count = 2, Unit = TimeUnit.Minute } };
            var recurring = new Rules.Conditions.RecurringTimeCondition();
            recurring.Recurrence.IntervalUnit = IntervalUnit.Weekly;
            recurring.Recurrence.WeekInterval = 2;
            recurring.Recurrence.DaysOfWeek.Add(DayOfWeek.Tuesday);
            var message = NewMessage("subject", "body");
            // Changes values away from their defaults so the round trip below really checks that
            // they are written and read.
            message.Message.SendAsap = false;
            message.Message.SendOn.Remove(DayOfWeek.Monday);
            var first = NewRule("Messages", CpMessageCondition(CpMessageType.LocalLineCardFailed), message, new Rules.Actions.SendEbridgeReportAction());
            first.Conditions.Add(frequency);
            var second = NewRule("Codes", PoundCodeCondition(PoundCodeType.Config), new Rules.Actions.StopProcessingRulesAction());
            second.Conditions.Add(recurring);
            second.IsEnabled = false;
            // The XML of each rule is captured from the first manager. The new CoreManager below
            // reads the rules that this first manager left in the home folder.
            var saved = StartWith(first, second).Rules.Select(r => r.ToXml().ToString()).ToList();

            var loaded = new CoreManager(Logger).Rules;

            Assert.Equal(saved, loaded.Select(r => r.ToXml().ToString()));
            // Sorted with ordinal comparison, these seven type names must all appear after
            // reloading. SendEbridgeMessage is the message action that NewMessage adds.
            Assert.Equal(new[] { "CpMessageType", "EventFrequency", "PoundCode", "RecurringTime", "SendEbridgeMessage", "SendEbridgeReport", "StopProcessingRules" },
                loaded.SelectMany(r => r.Conditions.Select(c => c.Type.ToString()).Concat(r.Actions.Select(a => a.Type.ToString()))).OrderBy(t => t, StringComparer.Ordinal));
        }

        [Fact]
        public void UnknownConditionAndActionTypesInRulesXml_AreSkipped()
        {
            // The folder of RulesXmlPath may not exist yet in a fresh home folder.
            Directory.CreateDirectory(Path.GetDirectoryName(RulesXmlPath));
            // "Weather" and "Sing" are unknown types, each placed beside a known one, so loading
            // must drop only them and keep the rule.
            File.WriteAllText(RulesXmlPath, @"<rule_repository version=""0""><rules><rule name=""Odd"" enabled=""true"">
                <conditions><condition type=""Weather"" /><condition type=""PoundCode""><pound_codes><pound_code>Reboot</pound_code></pound_codes></condition></conditions>
                <actions><action type=""Sing"" /><action type=""StopProcessingRules"" /></actions></rule></rules></rule_repository>");

            var rule = new CoreManager(Logger).Rules.Single();

            Assert.Equal("Odd", rule.Name);
            Assert.Equal(Rules.Conditions.ConditionType.PoundCode, rule.Conditions.Single().Type);
            Assert.Equal(Rules.Actions.ActionType.StopProcessingRules, rule.Actions.Single().Type);
        }
    }
}
