/*
 * Starts the built program under mono and plays the MIS broadcast to it, through a loopback
 * listener on port 7013 that the program connects to as subscriber. It then checks the ranking
 * files the program writes under private$/broadcast and its ToMIS and ProcessLogs logs. Other
 * tests drive MISApplication and DBConfig in-process, or break one setting to check the message
 * startup ends with. Tests share the build folder, its settings files and the queue path, so each
 * one clears or restores what it changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Business.Interface;
using Business.Manager;
using FTIL.OMS.Common;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs the program as its README starts it, with the settings and the database of the build.
	/// </summary>
	public class ManagerTests
	{
		private static string m_Folder = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Standard output is gathered on a reader thread, hence the lock around the list. Standard
		/// input is redirected so a test can stop the program by writing a line or by closing it.
		/// </summary>
		private static Process Start(List<string> output)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "BCastExchangeMessages.exe");
			start.WorkingDirectory = m_Folder;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			Process program = Process.Start(start);
			program.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			program.BeginOutputReadLine();
			return program;
		}

		/// <summary>
		/// Reads a ranking file as two leading ints, counts at offsets 10 and 12, then 36-byte
		/// records from offset 14 that each begin with a token. For example, counts 2 and 1 must
		/// give 14 + 3 * 36 = 122 bytes.
		/// </summary>
		private static string Ranking(string file)
		{
			byte[] bytes = File.ReadAllBytes(file);
			int first = BitConverter.ToInt16(bytes, 10), second = BitConverter.ToInt16(bytes, 12);
			Assert.Equal(14 + (first + second) * 36, bytes.Length);
			Func<int, int, string> tokens = (start, count) => string.Join(",", Enumerable.Range(start, count).Select(i => BitConverter.ToInt32(bytes, 14 + i * 36)));
			return BitConverter.ToInt32(bytes, 0) + " " + BitConverter.ToInt32(bytes, 4) + " " + tokens(0, first) + "|" + tokens(first, second);
		}

		[Fact]
		public void StartupRanksTheFeedTicksIntoTheQueueFolder()
		{
			string queue = Path.Combine(m_Folder, "private$", "broadcast");
			string logs = Path.Combine(m_Folder, "Logs");
			foreach (string folder in new[] { queue, logs })
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			TcpListener feed = new TcpListener(IPAddress.Loopback, 7013);
			feed.Start();
			List<string> output = new List<string>();
			Process program = Start(output);
			try
			{
				TestWorker.WaitFor(() => feed.Pending());
				using (TcpClient subscriber = feed.AcceptTcpClient())
				{
					// The last record reuses token 1004 under message code 102 with price 200, and
					// no expected ranking lists 1004.
					byte[] records = new[] { "1001,1,1,105,100,500,52500", "1002,1,1,98,100,800,78400", "1003,1,1,110,100,300,33000", "1004,1,1,101,100,0,0",
						"2001,1,1,51,50,1000,51000", "2002,1,1,49,50,2000,98000", "2003,1,1,48,50,100,4800", "9999,1,1,10,5,1,1" }
						.SelectMany(line => MISFeed.Program.Record(line, MISFeed.Program.TICK_MESSAGE_CODE))
						.Concat(MISFeed.Program.Record("1004,1,1,200,100,9,9", 102)).ToArray();
					subscriber.GetStream().Write(records, 0, records.Length);
					// Distinct is used because the same ranking may be written to several files.
					TestWorker.WaitFor(() => Directory.GetFiles(queue).Select(Ranking).Distinct().Count() >= 4);
				}
				// Worked example for the first group: 1003 (110 vs 100, +10%) and 1001 (+5%) gain
				// and 1002 (-2%) loses. Volume orders 1002 800, 1001 500, 1003 300, and value
				// orders 78400, 52500, 33000.
				Assert.Equal(new[] { "7021 1 1003,1001|1002", "7021 2 2001|2003,2002", "7022 1 1002,1001,1003|1002,1001,1003", "7022 2 2002,2001,2003|2002,2001,2003" },
					Directory.GetFiles(queue).Select(Ranking).Distinct().OrderBy(ranking => ranking));
				int sent = Directory.GetFiles(queue).Length;
				Func<string[]> toMIS = () => File.ReadAllLines(Directory.GetFiles(logs, "ToMIS*").Single());
				// Each queued file has to be matched by a "|O|Code" line in the ToMIS log.
				TestWorker.WaitFor(() => toMIS().Count(line => line.Contains("|O|Code")) >= sent);

				// Putting a plain file where the queue folder was makes later sends fail, which
				// must show as an error in the same log.
				Directory.Delete(queue, true);
				File.WriteAllText(queue, "");
				TestWorker.WaitFor(() => toMIS().Any(line => line.Contains("|O|Code") && line.Contains("|Error: ")));
				program.StandardInput.WriteLine();
				Assert.True(program.WaitForExit(30000));
				Assert.Contains("BCastExchangeMessages Started.", output);
				Assert.Contains(File.ReadAllLines(Directory.GetFiles(logs, "ProcessLogs*").Single()), line => line.EndsWith("|BCastExchangeMessages Started."));
			}
			finally
			{
				// The file standing in for the queue folder is deleted so the next run can create
				// the folder.
				if (!program.HasExited)
					program.Kill();
				feed.Stop();
				File.Delete(queue);
			}
		}

		/// <summary>
		/// Edits one settings file, starts the program with input already closed and expects the
		/// given text as its last output line. The finally block restores the file even when the
		/// assertions fail.
		/// </summary>
		private static void AssertStartupFails(string file, string setting, string wrongSetting, string message)
		{
			string path = Path.Combine(m_Folder, file);
			string settings = File.ReadAllText(path);
			File.WriteAllText(path, settings.Replace(setting, wrongSetting));
			try
			{
				List<string> output = new List<string>();
				Process program = Start(output);
				program.StandardInput.Close();
				Assert.True(program.WaitForExit(30000));
				// The overload without a timeout also waits for the redirected output to be read,
				// so output.Last() sees the final line.
				program.WaitForExit();
				Assert.Equal(message, output.Last());
			}
			finally
			{
				File.WriteAllText(path, settings);
			}
		}

		/// <summary>
		/// Its only field is a string, so its marshalled layout is one pointer and the parsed bytes
		/// are IntPtr.Size long.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class NamedMessage : IFlowMessage
		{
			public string Name = "D1";
			public PRIORITY Priority { get { return PRIORITY.NORMAL; } }
		}

		private class FormattedMessage : IFlowMessage, IFormatBytes
		{
			public PRIORITY Priority { get { return PRIORITY.NORMAL; } }
			public byte[] ToBytes() { return new byte[] { 1, 2, 3 }; }
		}

		[Fact]
		public void MessagesAreSentInTheirOwnBytesOrTheirMarshalledLayout()
		{
			string queue = Path.Combine(Environment.CurrentDirectory, "private$", "broadcast");
			if (Directory.Exists(queue))
				Directory.Delete(queue, true);
			MISApplication application = new MISApplication(new TestWorker());
			OperationResult result = new OperationResult();
			application.Send(new FormattedMessage(), result);
			Assert.True(result.Success);
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Directory.GetFiles(queue).Single()));
			// Each of the ten parses must return exactly IntPtr.Size bytes.
			for (int i = 0; i < 10; i++)
				Assert.Equal(IntPtr.Size, ((byte[])application.Parser.Parse(new NamedMessage())).Length);
		}

		[Fact]
		public void ReadingTheSettingsReleasesTheFile()
		{
			// Writing the file back succeeds only if ReadXML left no handle open, and it leaves
			// the content unchanged.
			string path = Path.Combine(m_Folder, "BCastExchangeMessages.xml");
			new DBConfig().ReadXML(path);
			File.WriteAllText(path, File.ReadAllText(path));
		}

		[Fact]
		public void StartupStopsOnATooLongDealerIdOrAWrongDatabasePassword()
		{
			// The rejected id appears as DEALER12345678_7_2, 18 characters, over the limit of 16.
			AssertStartupFails("BCastExchangeMessages.xml", "<AUTH_DEALERID>D1<", "<AUTH_DEALERID>DEALER12345678<", "Invalid DEALERID(DEALER12345678_7_2) Valid Length between(1-16).");
			AssertStartupFails("../Config4_6.xml", "PWD=\"bcast\"", "PWD=\"wrong\"", "SQL Connection Failed");
		}
	}
}
