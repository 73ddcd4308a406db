/*
 * Gives each test its own temporary home folder by pointing HOME, XDG_CONFIG_HOME and
 * XDG_DATA_HOME at it, and offers helpers that build rules, conditions, events and message actions
 * around one shared Logger. StartWith hands rules to a CoreManager and saves them, ForwardingFiles
 * and WaitForForwardingFiles look for the files the message action writes, and Dispose removes the
 * folder. The environment variables belong to the whole process, which is why the test classes
 * built on this share one xUnit collection and so do not run side by side.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pulse.Core;
using Pulse.Core.Events;
using Pulse.Core.Log;
using Pulse.Core.Rules;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Conditions;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Tests
{
    /// <summary>
    /// Points the per-user folders (HOME, XDG_CONFIG_HOME, XDG_DATA_HOME) at a temporary folder for
    /// each test, and builds rules and events as the GUI and the console would.
    /// </summary>
    public abstract class PulseHome : IDisposable
    {
        /// <summary>
        /// xUnit creates a new test class instance for each test, so each test gets a fresh GUID
        /// and therefore its own folder.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "pulse-" + Guid.NewGuid().ToString("N"));

        protected Logger Logger { get; } = new Logger();

        protected PulseHome()
        {
            // These are set before any Pulse object is built, so every later lookup of the user
            // folders lands inside the temporary folder.
            Environment.SetEnvironmentVariable("HOME", _home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_home, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_home, "data"));
            // GetFolderPath answers "" for a folder that is not there.
            Directory.CreateDirectory(Path.Combine(_home, "config"));
            Directory.CreateDirectory(Path.Combine(_home, "data"));
        }

        /// <summary>
        /// The Rules.xml location the tests expect, below the config folder; tests read it,
        /// overwrite it and check that it exists.
        /// </summary>
        protected string RulesXmlPath => Path.Combine(_home, "config", "Pulse", "Rules.xml");

        // The message action's files, wherever below the local application data folder it drops them.
        protected string[] ForwardingFiles() =>
            Directory.GetFiles(Path.Combine(_home, "data"), "forwarding_info_*.xml", SearchOption.AllDirectories).OrderBy(f => f).ToArray();

        /// <summary>
        /// Polls every 100 ms until at least count files exist or the waited total reaches
        /// milliseconds, then returns whatever is there; with 8000 that is at most 80 delays, and
        /// time spent scanning is not counted.
        /// </summary>
        protected async Task<string[]> WaitForForwardingFiles(int count, int milliseconds)
        {
            for (var waited = 0; ForwardingFiles().Length < count && waited < milliseconds; waited += 100)
            {
                await Task.Delay(100);
            }
            return ForwardingFiles();
        }

        /// <summary>
        /// Builds an enabled rule with exactly one condition and any number of actions, all logging
        /// to the shared Logger.
        /// </summary>
        protected Rule NewRule(string name, ICondition condition, params IAction[] actions)
        {
            var rule = new Rule(Logger) { Name = name, IsEnabled = true };
            rule.Conditions.Add(condition);
            rule.Actions.AddRange(actions);
            return rule;
        }

        /// <summary>
        /// The destination is always NURSE1; the body defaults to empty.
        /// </summary>
        protected SendEbridgeMessageAction NewMessage(string subject, string body = "")
        {
            var action = new SendEbridgeMessageAction(Logger);
            action.Message.Destinations = "NURSE1";
            action.Message.Subject = subject;
            action.Message.Body = body;
            return action;
        }

        /// <summary>
        /// A condition that matches a single CP message type.
        /// </summary>
        protected static CpMessageTypeCondition CpMessageCondition(CpMessageType type)
        {
            var condition = new CpMessageTypeCondition();
            condition.CpMessages.Add(CpMessage.FromType(type));
            return condition;
        }

        protected static PoundCodeCondition PoundCodeCondition(PoundCodeType type)
        {
            var condition = new PoundCodeCondition();
            condition.PoundCodes.Add(PoundCode.FromType(type));
            return condition;
        }

        /// <summary>
        /// Events. is needed because this method has the same name as the event type; isSet
        /// defaults to true.
        /// </summary>
        protected static CpMessageEvent CpMessageEvent(CpMessageType type, bool isSet = true)
        {
            var cpMessageEvent = Events.CpMessageEvent.FromCpMessage(type);
            cpMessageEvent.Time = DateTime.Now;
            cpMessageEvent.IsSet = isSet;
            return cpMessageEvent;
        }

        protected static PoundCodeEvent PoundCodeEvent(PoundCodeType type)
        {
            var poundCodeEvent = Events.PoundCodeEvent.FromPoundCode(type);
            poundCodeEvent.Time = DateTime.Now;
            return poundCodeEvent;
        }

        /// <summary>
        /// SaveRules writes the rules to disk, so a CoreManager built later in the same test starts
        /// with them, which the restart tests depend on.
        /// </summary>
        protected CoreManager StartWith(params Rule[] rules)
        {
            var coreManager = new CoreManager(Logger);
            coreManager.Rules.AddRange(rules);
            coreManager.SaveRules();
            return coreManager;
        }

        /// <summary>
        /// Only IOException is swallowed; any other exception from the delete still fails the test.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Directory.Delete(_home, true);
            }
            catch (IOException)
            {
                // A scheduled action of a test may still be writing; the folder is temporary.
            }
        }
    }
}
