/*
 * Shared base for events: it holds the type, time and database id as settable state, and leaves
 * display text and building the SQL insert to each subclass.
 */
using System;
using System.Collections.Generic;

namespace Pulse.Core.Events
{
	public abstract class EventBase : IEvent
	{
		public EventType EventType { get; set; }
		public DateTime Time { get; set; }
		public int DatabaseId { get; set; }

		public abstract string DisplayName { get; }
		public abstract string Description { get; }
		public virtual string ErrorCode { get; } = "N/A";

		protected EventBase()
		{
		}

		public abstract string GetInsertSqlText();
		public abstract Dictionary<string, object> GetInsertSqlParameters();
	}
}
