namespace Pulse.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Pulse.Core.Events;
    using Pulse.Core.Log;
    using Pulse.Core.Repositories;
    using Pulse.Core.Rules;
    using Pulse.Core.Rules.Actions;
    using Pulse.Core.Schedule;

    /// <summary>
    /// Joins the engine's parts: the database, the rules of Rules.xml, the scheduler, the rule
    /// engine and the console's window messages.
    /// </summary>
    public class CoreManager
    {
        private readonly Logger _logger;
        private readonly Database _database;
        private readonly XmlRuleRepository _ruleRepository;
        private readonly Scheduler _scheduler;
        private readonly RuleEngine _ruleEngine;
        private WindowsMessageHandler _windowsMessageHandler;

        public CoreManager(Logger logger)
        {
            _logger = logger;
            _database = new Database(logger);
            _ruleRepository = new XmlRuleRepository(logger);
            var rulesLoaded = _ruleRepository.Load();
            _scheduler = new Scheduler(_database, logger);
            _ruleEngine = new RuleEngine(_ruleRepository.Rules, _database, _ruleRepository, logger, _scheduler);
            // After a failed load the rule list is empty: the stored rows wait for a start that reads the rules.
            if (rulesLoaded)
            {
                _scheduler.Start(AllActions());
            }
        }

        /// <summary>
        /// The list the engine runs on; the rules screen clears and refills it.
        /// </summary>
        public List<Rule> Rules => _ruleRepository.Rules;

        public bool SaveRules()
        {
            return _ruleRepository.Save();
        }

        public void HandleEditedRule(Rule rule)
        {
            _logger.LogToFile($"Rule [{rule.Name}] edited.", LogLevel.Info);
            _scheduler.UpdateActions(AllActions());
        }

        public void HandleDeletedRule(Rule rule)
        {
            _logger.LogToFile($"Rule [{rule.Name}] deleted.", LogLevel.Info);
            foreach (var action in rule.Actions)
            {
                _scheduler.Cancel(action.Id);
            }
        }

        /// <summary>
        /// The handler is made here, with the window: its message ids come from user32.
        /// </summary>
        public void SubscribeToWindowsMessages(Window window)
        {
            _windowsMessageHandler = new WindowsMessageHandler(_logger);
            _windowsMessageHandler.ReceivedEvent += OnReceivedEvent;
            _windowsMessageHandler.Subscribe(window);
        }

        /// <summary>
        /// A repeated SET is dropped; any other event is stored first (frequency conditions count
        /// it) and then run through the rules.
        /// </summary>
        internal void OnReceivedEvent(object sender, IEvent anEvent)
        {
            if (_ruleEngine.IsIgnorableEvent(anEvent))
            {
                return;
            }

            _database.Add(anEvent);
            _ruleEngine.EvaluateConditionsAndExecuteActions(anEvent);
        }

        private IEnumerable<IAction> AllActions()
        {
            return Rules.SelectMany(rule => rule.Actions).ToList();
        }
    }
}
