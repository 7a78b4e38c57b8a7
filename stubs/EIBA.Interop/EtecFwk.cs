/*
 * Stand-in for the engineering suite's EtecFwk interop assembly: its log, its language setting and
 * its value formatter. A host sets the language and the group-address style through the static
 * fields before it creates the plug-in.
 */
using System;
using System.IO;

namespace EIBA.Interop.EtecFwk
{
	public enum LOGSEVERITY { ES_LOG_INFO, ES_LOG_WARNING, LOG_ERROR }

	/// <summary>Writes each line to the file named by ETS_LOG, else to stderr.</summary>
	public class LogSourceClass
	{
		public string Source { get; set; }

		public void Log(LOGSEVERITY severity, string text)
		{
			string line = severity + "\t" + Source + "\t" + text;
			string file = Environment.GetEnvironmentVariable("ETS_LOG");
			if (string.IsNullOrEmpty(file))
			{
				Console.Error.WriteLine(line);
			}
			else
			{
				File.AppendAllText(file, line + Environment.NewLine);
			}
		}
	}

	public interface ILocalise
	{
		void GetDefaultLCID(out uint lcid);
	}

	public class LocaliseClass : ILocalise
	{
		public static uint DefaultLCID = 1031;

		public void GetDefaultLCID(out uint lcid)
		{
			lcid = DefaultLCID;
		}
	}

	public class FormatterParserClass
	{
		/// <summary>Group-address style of the project: 3 (main/middle/sub), 2 (main/sub) or 1 (free).</summary>
		public static int GroupAddressLevels = 3;

		public string Format(object value, string typeName, int flags)
		{
			int v = Convert.ToInt32(value);
			if (typeName != "eteC.GroupAddress" || GroupAddressLevels == 1)
			{
				return v.ToString();
			}
			if (GroupAddressLevels == 2)
			{
				return (v >> 11) + "/" + (v & 0x7FF);
			}
			return (v >> 11) + "/" + ((v >> 8) & 7) + "/" + (v & 0xFF);
		}
	}
}
