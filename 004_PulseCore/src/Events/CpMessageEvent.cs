/*
 * Wraps a CpMessage as a storable event that records whether the message was set or cleared and
 * when. FromCpMessage builds an instance from a message type, and the display name, description
 * and error code all read through to that message. The insert text and parameter dictionary are
 * handed to Database.Add, which runs them and reads back the new row id.
 */
namespace Pulse.Core.Events
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Pulse.Core.Rules.Entities;

    public class CpMessageEvent : EventBase
    {
        public CpMessage CpMessage { get; private set; }
        /// <summary>
        /// New events start as set, so IsCleared starts false.
        /// </summary>
        public bool IsSet { get; set; } = true;

        public bool CanBeCleared => this.CpMessage.CanBeCleared;

        public override string DisplayName => this.CpMessage.DisplayName;
        public override string Description => this.CpMessage.Text;
        public override string ErrorCode => this.CpMessage.Code;

        /// <summary>
        /// Inverted version of IsSet
        /// </summary>
        public bool IsCleared
        {
            get => !this.IsSet;
            set => this.IsSet = !value;
        }

        public static CpMessageEvent FromCpMessage(CpMessageType cpMessageType)
        {
            CpMessage cpMessage = CpMessage.FromType(cpMessageType);
            // CpMessage.FromType can give null for a type it cannot resolve, and the caller then
            // gets null instead of an event.
            if (cpMessage == null)
            {
                return null;
            }

            return new CpMessageEvent
            {
                EventType = EventType.CpMessage,
                CpMessage = cpMessage,
            };
        }

        public override string GetInsertSqlText()
        {
            // The trailing SELECT makes the scalar result of this batch the new row's id, which
            // Database.Add stores as DatabaseId.
            return @"INSERT INTO [cp_message_events] (
                    [cp_message_id],
                    [cp_message_name],
                    [is_set],
                    [time]) 
                VALUES (
                    @cp_message_id, 
                    @cp_message_name,
                    @is_set,
                    @time);
                SELECT last_insert_rowid()";
        }

        public override Dictionary<string, object> GetInsertSqlParameters()
        {
            return new Dictionary<string, object>()
            {
                { "cp_message_id", (int)this.CpMessage.Type },
                { "cp_message_name", this.CpMessage.Type.ToString() },
                { "is_set", this.IsSet },
                { "time", this.Time },
            };
        }
    }
}
