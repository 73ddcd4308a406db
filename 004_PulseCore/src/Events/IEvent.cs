/*
 * Contract for events that can be shown to the user and that supply their own parameterised SQL
 * insert for storage.
 */
using System;
using System.Collections.Generic;

namespace Pulse.Core.Events
{
	public interface IEvent
	{
		EventType EventType { get; }
		DateTime Time { get; set; }
		int DatabaseId { get; set; }

		string DisplayName { get; }
		string Description { get; }
		string ErrorCode { get; }
		string GetInsertSqlText();
		Dictionary<string, object> GetInsertSqlParameters();
	}
}
