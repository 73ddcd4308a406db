/*
 * Settings for an outgoing message: destinations, subject, body, priority, the acknowledgement and
 * auto-send flags, and an optional sending window. FromXml and ToXml keep every setting as
 * attributes on the action element passed in. The window goes into a send_between child only when
 * SendAsap is false. The copy constructor duplicates all values into a new instance that has its
 * own SendOn list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Pulse.Core.Extensions;

namespace Pulse.Core.Rules.Entities
{
    public class EbridgeMessage
    {
        public string Destinations { get; set; } = "";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public MessagePriority Priority { get; set; } = MessagePriority.Medium;

        public bool RequestAcknowledge { get; set; } = false;
        public bool AutoSend { get; set; } = true;

        public bool SendAsap { get; set; } = true;
        /// <summary>
        /// The date part is year 1, January 1, and the hours give a default window of 08:00 to
        /// 18:00, with SendOn defaulting to Monday through Friday.
        /// </summary>
        public DateTime SendAfter { get; set; } = new DateTime(1, 1, 1, 8, 0, 0);
        public DateTime SendBefore { get; set; } = new DateTime(1, 1, 1, 18, 0, 0);

        public List<DayOfWeek> SendOn { get; set; } = new List<DayOfWeek>
        {
            DayOfWeek.Monday,
            DayOfWeek.Tuesday,
            DayOfWeek.Wednesday,
            DayOfWeek.Thursday,
            DayOfWeek.Friday
        };

        public EbridgeMessage()
        {
        }

        public EbridgeMessage(EbridgeMessage message) : this()
        {
            Destinations = message.Destinations;
            Subject = message.Subject;
            Body = message.Body;
            Priority = message.Priority;

            RequestAcknowledge = message.RequestAcknowledge;
            AutoSend = message.AutoSend;

            SendAsap = message.SendAsap;
            SendAfter = message.SendAfter;
            SendBefore = message.SendBefore;

            // The default weekday list must be cleared first; otherwise the copied days would be
            // appended after Monday to Friday and repeat them.
            SendOn.Clear();
            foreach (var day in message.SendOn)
            {
                SendOn.Add(day);
            }
        }

        public void FromXml(XElement actionElement)
        {
            Destinations = actionElement.GetStringAttribute("destinations", Destinations);
            Subject = actionElement.GetStringAttribute("subject", Subject);
            Body = actionElement.GetStringAttribute("body", Body);
            Priority = actionElement.GetEnumAttribute("priority", Priority);

            RequestAcknowledge = actionElement.GetBoolAttribute("request_acknowledge", RequestAcknowledge);
            AutoSend = actionElement.GetBoolAttribute("auto_send", AutoSend);

            SendAsap = actionElement.GetBoolAttribute("send_asap", SendAsap);
            // When SendAsap is true the window is not read, so SendAfter, SendBefore and SendOn
            // keep their current values.
            if (SendAsap == false)
            {
                var sendBetweenElement = actionElement.Element("send_between");
                if (sendBetweenElement != null)
                {
                    SendAfter = sendBetweenElement.GetDateTimeAttribute("after", SendAfter);
                    SendBefore = sendBetweenElement.GetDateTimeAttribute("before", SendBefore);

                    // If send_between exists, SendOn is replaced by its send_on children. Day
                    // names are parsed ignoring case, and any that do not parse are dropped, so an
                    // element with no valid days leaves an empty list.
                    SendOn.Clear();
                    foreach (var sendOnElement in sendBetweenElement.Elements("send_on"))
                    {
                        DayOfWeek dayOfWeek;
                        if (Enum.TryParse(sendOnElement.Value, true, out dayOfWeek))
                        {
                            SendOn.Add(dayOfWeek);
                        }
                    }
                }
            }
        }

        public XElement ToXml(XElement actionElement)
        {
            actionElement.Add(new XAttribute("destinations", Destinations));
            actionElement.Add(new XAttribute("subject", Subject));
            actionElement.Add(new XAttribute("body", Body));
            actionElement.Add(new XAttribute("priority", Priority));
            actionElement.Add(new XAttribute("request_acknowledge", RequestAcknowledge));
            actionElement.Add(new XAttribute("auto_send", AutoSend));
            actionElement.Add(new XAttribute("send_asap", SendAsap));
            // Mirrors FromXml: the window is written only when SendAsap is false, so messages that
            // send immediately carry no send_between element.
            if (SendAsap == false)
            {
                var timesElement = new XElement("send_between");
                timesElement.Add(new XAttribute("after", SendAfter));
                timesElement.Add(new XAttribute("before", SendBefore));
                foreach (var day in SendOn)
                {
                    // Each day becomes its own send_on element holding the enum name, which is the
                    // form FromXml parses back.
                    var dayElement = new XElement("send_on", day.ToString());
                    timesElement.Add(dayElement);
                }
                actionElement.Add(timesElement);
            }

            return actionElement;
        }
    }
}
