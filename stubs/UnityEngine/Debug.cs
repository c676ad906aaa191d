// Stands in for the engine's API: Debug and Logger, writing to the console and to the registered log callbacks.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; }
		public LogType filterLogType { get; set; }
		public bool IsLogTypeAllowed(LogType logType)
		{
			return logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);
		}
		public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", message); }
		public void Log(object message) { Log(LogType.Log, message); }
		public void Log(LogType logType, object message, Object context) { Log(logType, message); }
		public void Log(LogType logType, string tag, object message) { Log(logType, tag + ": " + message); }
		public void Log(LogType logType, string tag, object message, Object context) { Log(logType, tag + ": " + message); }
		public void Log(string tag, object message) { Log(LogType.Log, tag, message); }
		public void Log(string tag, object message, Object context) { Log(LogType.Log, tag, message); }
		public void LogWarning(string tag, object message) { Log(LogType.Warning, tag, message); }
		public void LogWarning(string tag, object message, Object context) { Log(LogType.Warning, tag, message); }
		public void LogError(string tag, object message) { Log(LogType.Error, tag, message); }
		public void LogError(string tag, object message, Object context) { Log(LogType.Error, tag, message); }
		public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception) { LogException(exception, null); }
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
	}

	public class Debug
	{
		class ConsoleHandler : ILogHandler
		{
			public void LogFormat(LogType logType, Object context, string format, params object[] args)
			{
				Write(logType, args == null || args.Length == 0 ? format : string.Format(format, args), logType == LogType.Log ? "" : Environment.StackTrace);
			}
			public void LogException(Exception e, Object context) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
		}
		static readonly Logger s_logger = new Logger(new ConsoleHandler());
		public static ILogger logger { get { return s_logger; } }
		public static bool isDebugBuild { get { return false; } }

		static void Write(LogType type, string message, string stack)
		{
			if (type == LogType.Log) Console.WriteLine(message);
			else Console.Error.WriteLine(type + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
			Application.CallLogCallbacks(message, stack, type);
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }

		public static void Log(object message) { s_logger.Log(LogType.Log, Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { s_logger.LogFormat(LogType.Log, format, args); }
		public static void LogWarning(object message) { s_logger.Log(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { s_logger.LogFormat(LogType.Warning, format, args); }
		public static void LogError(object message) { s_logger.Log(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { s_logger.LogFormat(LogType.Error, format, args); }
		public static void LogException(Exception exception) { s_logger.LogException(exception, null); }
		public static void LogException(Exception exception, Object context) { s_logger.LogException(exception, context); }
		internal static void LogAssertion(object message) { s_logger.Log(LogType.Assert, Str(message)); }
		public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}
}
