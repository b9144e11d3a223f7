// Stand-in for the FTIL.OMS.Common framework library (not available here): the enums, the exception,
// the operation result, the trace log and the UI channel that the project calls.
using System;
using System.IO;

namespace FTIL.OMS.Common
{
	public enum PRIORITY { LOW, NORMAL, HIGH }

	public enum DIRECTIONAL { PRODUCE }

	public enum MSMQ_ACTION { PURGE }

	public class OMSException : Exception
	{
		public OMSException(string message) : base(message)
		{
		}

		public static string Format(Exception e)
		{
			return e.GetType().Name + ": " + e.Message;
		}
	}

	public interface IOperationResult
	{
		bool Success{get;set;}
		string Message{get;set;}
	}

	public class OperationResult : IOperationResult
	{
		private bool m_Success;
		private string m_Message = string.Empty;

		public bool Success
		{
			get { return m_Success; }
			set { m_Success = value; }
		}

		public string Message
		{
			get { return m_Message; }
			set { m_Message = value; }
		}
	}

	/// <summary>
	/// Appends each line to the file named by LogFileName.
	/// </summary>
	public class TraceLog
	{
		public static TraceLog Instance = new TraceLog();

		public string LogFileName;

		public void WriteLog(DateTime time, string message)
		{
			lock (this)
			{
				File.AppendAllText(LogFileName, message + Environment.NewLine);
			}
		}
	}

	/// <summary>
	/// Writes to the process's standard output stream, which Console.SetOut does not redirect.
	/// </summary>
	public class UIChannel
	{
		private static TextWriter m_Out = TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

		public static void Send(string message)
		{
			m_Out.WriteLine(message);
		}
	}
}
