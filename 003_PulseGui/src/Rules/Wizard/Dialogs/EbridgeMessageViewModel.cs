/*
 * Edits an EbridgeMessage in a dialog. The constructor copies the message's fields into plain
 * bindable properties, and Ok writes them back, so Cancel leaves the message untouched. Priority
 * becomes three exclusive flags and the SendOn day set becomes seven day flags, and both are
 * converted back in Ok. These auto-properties raise no change notifications, so values set from
 * code after construction are not announced to the view. TryClose(true) or TryClose(false) reports
 * which button closed the dialog.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    public class EbridgeMessageViewModel : Screen
    {
        /// <summary>
        /// Kept by reference, so Ok changes this same instance rather than producing a copy.
        /// </summary>
        public EbridgeMessage Message { get; }

        public string Destinations { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsLowPriority { get; set; }
        public bool IsMediumPriority { get; set; }
        public bool IsHighPriority { get; set; }
        public bool RequestAcknowledge { get; set; }
        public bool AutoSend { get; set; }
        public bool SendAsap { get; set; }
        public bool SendBetween { get; set; }
        public DateTime SendAfter { get; set; }
        public DateTime SendBefore { get; set; }
        public bool SendOnMon { get; set; }
        public bool SendOnTue { get; set; }
        public bool SendOnWed { get; set; }
        public bool SendOnThu { get; set; }
        public bool SendOnFri { get; set; }
        public bool SendOnSat { get; set; }
        public bool SendOnSun { get; set; }

        public EbridgeMessageViewModel(EbridgeMessage message)
        {
            DisplayName = "e-Bridge Message";

            Message = message;

            Destinations = Message.Destinations;
            Subject = Message.Subject;
            Body = Message.Body;
            IsLowPriority = Message.Priority == MessagePriority.Low;
            IsMediumPriority = Message.Priority == MessagePriority.Medium;
            IsHighPriority = Message.Priority == MessagePriority.High;
            RequestAcknowledge = Message.RequestAcknowledge;
            AutoSend = Message.AutoSend;
            SendAsap = Message.SendAsap;
            // SendBetween starts as the inverse of SendAsap, but Ok writes back only SendAsap, so
            // SendBetween only pairs with it as the other choice in the view.
            SendBetween = !Message.SendAsap;
            SendAfter = Message.SendAfter;
            SendBefore = Message.SendBefore;
            // A day flag is true when SendOn contains that day, so duplicate days in SendOn make
            // no difference.
            SendOnMon = Message.SendOn.Contains(DayOfWeek.Monday);
            SendOnTue = Message.SendOn.Contains(DayOfWeek.Tuesday);
            SendOnWed = Message.SendOn.Contains(DayOfWeek.Wednesday);
            SendOnThu = Message.SendOn.Contains(DayOfWeek.Thursday);
            SendOnFri = Message.SendOn.Contains(DayOfWeek.Friday);
            SendOnSat = Message.SendOn.Contains(DayOfWeek.Saturday);
            SendOnSun = Message.SendOn.Contains(DayOfWeek.Sunday);
        }

        public void Ok()
        {
            Message.Destinations = Destinations;
            Message.Subject = Subject;
            Message.Body = Body;
            // If more than one priority flag is true, the last one checked wins, so High overrides
            // Medium and Low. If none is true, the previous Priority stays.
            if (IsLowPriority) Message.Priority = MessagePriority.Low;
            if (IsMediumPriority) Message.Priority = MessagePriority.Medium;
            if (IsHighPriority) Message.Priority = MessagePriority.High;
            Message.RequestAcknowledge = RequestAcknowledge;
            Message.AutoSend = AutoSend;
            Message.SendAsap = SendAsap;
            Message.SendAfter = SendAfter;
            Message.SendBefore = SendBefore;
            // SendOn is cleared first so that unticked days are removed. It is then refilled in
            // Monday-to-Sunday order, whatever order it had before.
            Message.SendOn.Clear();
            if (SendOnMon) Message.SendOn.Add(DayOfWeek.Monday);
            if (SendOnTue) Message.SendOn.Add(DayOfWeek.Tuesday);
            if (SendOnWed) Message.SendOn.Add(DayOfWeek.Wednesday);
            if (SendOnThu) Message.SendOn.Add(DayOfWeek.Thursday);
            if (SendOnFri) Message.SendOn.Add(DayOfWeek.Friday);
            if (SendOnSat) Message.SendOn.Add(DayOfWeek.Saturday);
            if (SendOnSun) Message.SendOn.Add(DayOfWeek.Sunday);
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
