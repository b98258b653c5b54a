using System;
using System.IO;
using ZENLELIX.Common.Logging;

namespace EvtaTro
{
	/// <summary>
	/// Holds the program's logger. It is made when the class is first touched, so it is ready
	/// before Main's first log line; the log files go to the Logs folder beside the exe.
	/// </summary>
	public static class ZENLELIXLoggerManager
	{
		public static readonly Logger Logger = new Logger("EvtaTro", Path.Combine(AppContext.BaseDirectory, "Logs"));
	}
}
