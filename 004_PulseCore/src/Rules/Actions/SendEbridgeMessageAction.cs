/*
 * Turns a rule action into a message file. Execute fills the Subject and Body templates from the
 * triggering event, wraps them with the message's routing settings in a forwarding_info XML
 * document, and saves that document under a unique, time-stamped name in a Forwarding folder
 * beneath the data directory. NeedsToBeScheduled tells the caller whether sending must wait for
 * the message's time window. FromXml and ToXml extend the base action element with the message's
 * own fields.
 */
namespace Pulse.Core.Rules.Actions
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using Entities;
    using Events;
    using Log;
    using Schedule;
    using Utilities;

    public class SendEbridgeMessageAction : ActionBase
    {
        private readonly Logger _logger;

        private const string CURRENT_FORWARDING_INFO_VERSION = "6";

        public EbridgeMessage Message { get; set; } = new EbridgeMessage();

        public SendEbridgeMessageAction(Logger logger)
        {
            _logger = logger;
            Type = ActionType.SendEbridgeMessage;
        }

        /// <summary>
        /// Keeps the source Id, so a clone has the same identity as the original. Message is copied
        /// through its copy constructor, and the logger instance is shared.
        /// </summary>
        public SendEbridgeMessageAction(SendEbridgeMessageAction action, Logger logger) : this(logger)
        {
            Id = action.Id;
            Message = new EbridgeMessage(action.Message);
        }

        public override IAction Clone()
        {
            return new SendEbridgeMessageAction(this, _logger);
        }

        public override bool NeedsToBeScheduled(out DateTime? timeToSchedule)
        {
            timeToSchedule = null;

            // With SendAsap set, timeToSchedule stays null and the action runs at once.
            if (Message.SendAsap)
            {
                return false;
            }

            // Captured once so the comparison below can match. If ScheduleTime hands back this
            // same value, sending may happen now, so the method returns false with timeToSchedule
            // equal to now rather than null.
            var now = DateTime.Now;

            var scheduler = new TimeScheduler();
            
            var scheduleInfo = new ScheduleInfo
            {
                Now = now,
                After = Message.SendAfter,
                Before = Message.SendBefore,
                DaysOfWeek = Message.SendOn
            };

            timeToSchedule = scheduler.ScheduleTime(scheduleInfo);

            if (timeToSchedule == now)
            {
                return false;
            }
            
            return true;
        }

        public override void Execute(TriggerInfo triggerInfo)
        {
            MessageToFileDrop(triggerInfo);
        }

        void MessageToFileDrop(TriggerInfo triggerInfo)
        {
            // The result is a forwarding_info root holding a version element and a quick_message
            // with destinations, subject, body, priority, request_acknowledge, auto_send and a
            // fixed false maximize_when_auto_sending.
            var xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", null));

            var forwardingInfo = new XElement("forwarding_info");
            xdoc.Add(forwardingInfo);
            
            forwardingInfo.Add(new XElement("version", CURRENT_FORWARDING_INFO_VERSION));
            
            var quickMessage = new XElement("quick_message");
            forwardingInfo.Add(quickMessage);
            
            var subject = ReplaceFieldPlaceholders(Message.Subject, triggerInfo);
            var body = ReplaceFieldPlaceholders(Message.Body, triggerInfo);
            
            quickMessage.Add(new XElement("destinations", Message.Destinations));
            quickMessage.Add(new XElement("subject", subject));
            quickMessage.Add(new XElement("body", body));
            quickMessage.Add(new XElement("priority", Message.Priority));
            quickMessage.Add(new XElement("request_acknowledge", Message.RequestAcknowledge));
            quickMessage.Add(new XElement("auto_send", Message.AutoSend));
            quickMessage.Add(new XElement("maximize_when_auto_sending", false));
            
            // The name carries the time down to milliseconds. GetUniquePath then supplies the
            // final path, and the file is written only when it returns true; otherwise nothing is
            // saved or logged here.
            var dateString = DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss__fff");
            var forwardingInfoFileName = "forwarding_info_" + dateString + ".xml";
            
            if (Paths.GetUniquePath(Path.Combine(Paths.GetGdDataDirectory(), "e-Net", "Messenger", "Forwarding", forwardingInfoFileName), out var forwardingInfoFileNameWithPath))
            {
                SaveXmlDocument(xdoc, forwardingInfoFileNameWithPath);
            }
        }

        /// <summary>
        /// Replaces the exact, case-sensitive tokens %NAME%, %DESCRIPTION%, %ERROR_CODE% and
        /// %TIME%, in that order; a null trigger or event returns the text untouched. Text must be
        /// non-null once an event is present. A null event field removes its token, as
        /// string.Replace does with a null replacement, and a value that contains a later token
        /// gets that token replaced as well.
        /// </summary>
        public string ReplaceFieldPlaceholders(string text, TriggerInfo triggerInfo)
        {
            var triggerEvent = triggerInfo?.TriggerEvent;

            if (triggerEvent == null)
            {
                return text;
            }

            text = text.Replace("%NAME%", triggerEvent.DisplayName);
            text = text.Replace("%DESCRIPTION%", triggerEvent.Description);
            text = text.Replace("%ERROR_CODE%", triggerEvent.ErrorCode);
            // Gives abbreviated day and month names, a two-digit day, a four-digit year and
            // 12-hour time with AM/PM, using the current culture.
            text = text.Replace("%TIME%", triggerEvent.Time.ToString("ddd, MMM dd, yyyy hh:mm:ss tt"));

            return text;
        }

        /// <summary>
        /// Creates the target folder if it is missing, saves the document, logs success and returns
        /// true. A null document returns false without logging. Any exception is logged to file and
        /// display and gives false instead of propagating.
        /// </summary>
        bool SaveXmlDocument(XDocument document, string path)
        {
            try
            {
                if (document != null)
                {
                    var directory = Path.GetDirectoryName(path);

                    if (directory != null && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    document.Save(path);

                    _logger.Log("Sent e-Bridge message.", LogLevel.Info);

                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.LogException(e, "Error sending e-Bridge message.", LogTarget.FileAndDisplay);
            }

            return false;
        }
        
        public override void FromXml(XElement actionElement)
        {
            // Both calls read the same action element: the base takes id, and Message reads the
            // rest.
            base.FromXml(actionElement);
            Message.FromXml(actionElement);
        }

        public override XElement ToXml()
        {
            // Message.ToXml receives the base element with type and id already set and adds its
            // own content to it.
            return Message.ToXml(base.ToXml());
        }
    }
}
