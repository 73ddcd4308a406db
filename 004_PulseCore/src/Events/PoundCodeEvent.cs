/*
 * Builds a pound code event from a pound code type, takes its display text from the matching
 * PoundCode entry, and stores the type and time in pound_code_events.
 */
using System.Collections.Generic;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Events
{
	public class PoundCodeEvent : EventBase
	{
		public PoundCode PoundCode { get; private set; }

		public override string DisplayName => PoundCode.DisplayName;
		public override string Description => PoundCode.Description;

		public static PoundCodeEvent FromPoundCode(PoundCodeType poundCodeType)
		{
			var poundCode = PoundCode.FromType(poundCodeType);
			// Types without a PoundCode entry produce no event, so callers must handle null.
			if (poundCode == null)
				return null;

			return new PoundCodeEvent
			{
				EventType = EventType.PoundCode,
				PoundCode = poundCode,
			};
		}

		public override string GetInsertSqlText()
		{
			//language=SQLite
			return @"INSERT INTO [pound_code_events] (
                    [pound_code_id],
                    [pound_code_name],
                    [time]) 
                VALUES (
                    @pound_code_id, 
                    @pound_code_name,
                    @time);
                SELECT last_insert_rowid()";
		}

		public override Dictionary<string, object> GetInsertSqlParameters()
		{
			// The keys match the @ placeholders without the prefix; the type is stored twice, once
			// as its number and once as its name.
			return new Dictionary<string, object>
			{
				{"pound_code_id", (int)PoundCode.Type},
				{"pound_code_name", PoundCode.Type.ToString()},
				{"time", Time},
			};
		}
	}
}
