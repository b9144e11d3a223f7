/*
 * Carries messages through a pipeline: the remote subscriber hands messages to InternalManager,
 * which queues them and passes them to the business calculator. The calculator's output goes onto
 * a second queue and on to the remote publisher. Manager creates each component lazily on first
 * use, connects the callbacks in InitializeFlow and then starts them. MISApplication turns a flow
 * message into bytes, either through the message's own ToBytes or through MISParser's struct
 * marshalling, and sends them on an MSMQ channel. It logs each message handed to the channel
 * through LazyLogWriter's background queue, and the remaining classes hold settings and
 * identifiers.
 */
using Business.Calculator;
using Business.Interface;
using Business.Store;
using FTIL.OMS.Common;
using FTIL.OMS.DataTypes;
using FTIL.OMS.PSC.RemoteAppFramework;
using Remote.Publisher;
using Remote.Subscriber;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Business.Manager
{
	/// <summary>
	/// Wraps one MSMQ channel built from a path; the constructor marks it as producing and in use.
	/// </summary>
	public class MISChannel : IMISChannel
	{
		private MSMQChannelKey m_ChannelPath;

		private DIRECTIONAL m_Direction;

		private bool m_InUse;

		private IChannel channel;

		public MSMQChannelKey ChannelPath
		{
			get
			{
				return this.m_ChannelPath;
			}
			set
			{
				this.m_ChannelPath = value;
			}
		}

		public DIRECTIONAL Direction
		{
			get
			{
				return this.m_Direction;
			}
			set
			{
				this.m_Direction = value;
			}
		}

		public bool InUse
		{
			get
			{
				return this.m_InUse;
			}
			set
			{
				this.m_InUse = value;
			}
		}

		/// <summary>
		/// Casts the held channel to MSMQChannel and asks it to purge; MISApplication.Purge calls
		/// this only for an in-use read channel.
		/// </summary>
		public bool Purge()
		{
			return ((MSMQChannel)this.channel).Execute(MSMQ_ACTION.PURGE);
		}

		public void Dispose()
		{
			if (this.channel != null)
			{
				((MSMQChannel)this.channel).Dispose();
			}
		}

		/// <summary>
		/// A missing channel is reported through oResult rather than thrown, so callers such as
		/// MISApplication.Send must check oResult.Success after every call.
		/// </summary>
		public void XpressSend(byte[] byteArray, PRIORITY ePRIORITY, IOperationResult oResult)
		{
			if (this.channel == null)
			{
				oResult.Success = false;
				oResult.Message = "The MIS Channel not created ";
				Console.WriteLine(oResult.Message);
			}
			else
			{
				((IChannelSender)this.channel).XpressSend(byteArray, ePRIORITY, oResult);
			}
		}

		/// <summary>
		/// An ArgumentException from building the key or the channel is printed and rethrown, so no
		/// instance is returned without a channel; other exception types pass up unprinted.
		/// </summary>
		public MISChannel(string channelPath)
		{
			try
			{
				this.m_ChannelPath = new MSMQChannelKey(channelPath);
				this.m_Direction = DIRECTIONAL.PRODUCE;
				this.m_InUse = true;
				this.channel = new MSMQChannel(this.m_ChannelPath);
			}
			catch (ArgumentException ex)
			{
				Console.WriteLine(OMSException.Format(ex));
				throw ex;
			}
		}
	}
	/// <summary>
	/// Turns a marshalable object into the raw bytes of its unmanaged layout; GetCode reads a
	/// message code back from the front of such bytes.
	/// </summary>
	internal class MISParser : IParser
	{
		public object Parse(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			return this.ObjectToBytes(obj);
		}

		private byte[] ObjectToBytes(object o)
		{
			try
			{
				// Marshal.SizeOf throws for objects without a marshalable layout, and the catch
				// below prints and rethrows that.
				int size = Marshal.SizeOf(o);
				byte[] bytes = new byte[size];
				IntPtr buffer = Marshal.AllocCoTaskMem(size);
				// The destination block is uninitialized memory from AllocCoTaskMem, so
				// StructureToPtr is not asked to release old contents.
				Marshal.StructureToPtr(o, buffer, false);
				Marshal.Copy(buffer, bytes, 0, size);
				Marshal.FreeCoTaskMem(buffer);
				// An IBufferScale object reports how many leading bytes matter: a 200 byte struct
				// with Magnitude 64 yields only its first 64 bytes. A Magnitude above the struct
				// size makes Array.Copy throw into the catch.
				if (o is IBufferScale)
				{
					size = ((IBufferScale)o).Magnitude;
					byte[] trimmed = new byte[size];
					Array.Copy(bytes, 0, trimmed, 0, size);
					bytes = trimmed;
				}
				return bytes;
			}
			catch (Exception ex)
			{
				Console.WriteLine(OMSException.Format(ex));
				throw ex;
			}
		}

		public object Format(object obj)
		{
			return null;
		}

		/// <summary>
		/// Reads bytes 0 and 1 as a short in the machine's byte order, so on a little-endian
		/// machine {0x05, 0x00, ...} gives 5. Null input or fewer than two bytes makes ToInt16
		/// throw, and that becomes -1.
		/// </summary>
		public short GetCode(byte[] data)
		{
			try
			{
				return BitConverter.ToInt16(data, 0);
			}
			catch
			{
				return -1;
			}
		}
	}
	/// <summary>
	/// Pairs a target log with an already timestamped line so the background queue can write it
	/// later.
	/// </summary>
	internal class LogTracer
	{
		private string msgString;

		private TraceLog trace;

		public string MsgString
		{
			get
			{
				return this.msgString;
			}
		}

		public TraceLog Trace
		{
			get
			{
				return this.trace;
			}
		}

		internal LogTracer(TraceLog traceLog, string msg)
		{
			this.trace = traceLog;
			this.msgString = msg;
		}
	}
	/// <summary>
	/// Moves log writing off the caller's thread: LazyWrite stamps and enqueues a line, and the
	/// queue's thread calls ProcessLazyQueue to write it. The shared Instance starts its thread
	/// when the class is first used.
	/// </summary>
	public class LazyLogWriter : IDisposable
	{
		public static LazyLogWriter Instance = new LazyLogWriter();

		private AutoQueue lazyQueue;

		private bool m_IsDisposed;

		public bool IsDisposed
		{
			get
			{
				return this.m_IsDisposed;
			}
		}

		public LazyLogWriter()
		{
			this.lazyQueue = AutoQueueHolder.Instance.Get("Lazy", AutoQueue.QueueUseCount.SINGLE, AutoQueue.ThreadUseCount.SINGLE);
			// The handler is attached and the queue enabled before its thread starts, so the
			// thread has a handler for the first item it takes.
			this.lazyQueue.RegisterEvent += this.ProcessLazyQueue;
			this.lazyQueue.Enabled = true;
			this.lazyQueue.StartThread();
		}

		public void Dispose()
		{
			this.m_IsDisposed = true;
			this.lazyQueue.RegisterEvent -= this.ProcessLazyQueue;
			this.lazyQueue.Dispose();
		}

		private bool ProcessLazyQueue(object sender, PRIORITY ePriorityData, object obj)
		{
			try
			{
				LogTracer logTracer = (LogTracer)obj;
				// The time passed here is when the item is dequeued; the time of the call is
				// already inside the text from LazyWrite.
				logTracer.Trace.WriteLog(DateTime.Now, logTracer.MsgString);
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				// Any failure, such as an item that is not a LogTracer, is printed and reported as
				// false, so it does not escape onto the queue thread.
				return false;
			}
		}

		public void LazyWrite(TraceLog traceLog, string message)
		{
			// Prefixes the caller's time to the millisecond and a "|" separator, so "O|x" becomes
			// "<timestamp>|O|x".
			message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "|" + message;
			this.lazyQueue.Add(new LogTracer(traceLog, message), PRIORITY.LOW);
		}
	}
	/// <summary>
	/// Routes messages between components through two queues, each served by its own thread.
	/// Initialize must run before Process or Start, since both queues are null until then.
	/// </summary>
	public class InternalManager : IBridge, IFlowMessageCallBack, ICOMPONENT_INFO, IDisposable
	{
		private AutoQueue m_AutoQueueMIS;

		private AutoQueue m_AutoQueueGeneral;

		private IWorker m_Worker;

		private IFlowMessageCallBack publishData2MIS;

		private IFlowMessageCallBack publishData2Cal;

		public COMPONENT_NUMBER NUMBER
		{
			get
			{
				return COMPONENT_NUMBER.INTERNAL_MANAGER;
			}
		}

		public IFlowMessageCallBack Subscribe
		{
			get
			{
				return this;
			}
		}

		public IFlowMessageCallBack Publish
		{
			set
			{
			}
		}

		public InternalManager(IWorker worker)
		{
			this.m_Worker = worker;
		}

		public void Initialize()
		{
			this.m_AutoQueueMIS = AutoQueueHolder.Instance.Get("MIS_InQueue", AutoQueue.QueueUseCount.MULTIPLE, AutoQueue.ThreadUseCount.SINGLE);
			this.m_AutoQueueGeneral = AutoQueueHolder.Instance.Get("Gen_InQueue", AutoQueue.QueueUseCount.MULTIPLE, AutoQueue.ThreadUseCount.SINGLE);
			this.m_AutoQueueMIS.RegisterEvent += this.ProcessInComingDataObject;
			this.m_AutoQueueGeneral.RegisterEvent += this.ProcessOutGoingDataObject;
		}

		/// <summary>
		/// The sender must implement ICOMPONENT_INFO, and messages from any component other than
		/// the two checked are dropped.
		/// </summary>
		void IFlowMessageCallBack.Process(object sender, IFlowMessage msg)
		{
			ICOMPONENT_INFO componentInfo = sender as ICOMPONENT_INFO;
			if (componentInfo.NUMBER == COMPONENT_NUMBER.REMOTE_SUBSCRIBER)
			{
				// Subscriber input goes to the MIS queue, whose handler ProcessInComingDataObject
				// forwards it to the calculator.
				this.m_AutoQueueMIS.Add(msg, msg.Priority);
				return;
			}
			if (componentInfo.NUMBER == COMPONENT_NUMBER.BUSINESS_CALCULATOR)
			{
				// Calculator output goes to the general queue, whose handler
				// ProcessOutGoingDataObject forwards it to the publisher.
				this.m_AutoQueueGeneral.Add(msg, msg.Priority);
			}
		}

		/// <summary>
		/// Reports success even when no publisher callback is set and the message is simply
		/// discarded.
		/// </summary>
		private bool ProcessOutGoingDataObject(object sender, PRIORITY ePRIORITY, object obj)
		{
			this.OnMISMessage(obj as IFlowMessage);
			return true;
		}

		private bool ProcessInComingDataObject(object sender, PRIORITY ePRIORITY, object obj)
		{
			this.ToBusinessCalculator(obj as IFlowMessage);
			return true;
		}

		/// <summary>
		/// With no callback assigned the message is discarded without notice; the same holds for
		/// ToBusinessCalculator.
		/// </summary>
		private void OnMISMessage(IFlowMessage msg)
		{
			if (this.publishData2MIS != null)
			{
				this.publishData2MIS.Process(this, msg);
			}
		}

		private void ToBusinessCalculator(IFlowMessage msg)
		{
			if (this.publishData2Cal != null)
			{
				this.publishData2Cal.Process(this, msg);
			}
		}

		public IFlowMessageCallBack PublishData2MIS
		{
			set
			{
				this.publishData2MIS = value;
			}
		}

		public IFlowMessageCallBack PublishData2Cal
		{
			set
			{
				this.publishData2Cal = value;
			}
		}

		public void Start()
		{
			this.m_AutoQueueMIS.StartThread();
			this.m_AutoQueueGeneral.StartThread();
		}

		/// <summary>
		/// Handlers are detached before each queue is disposed.
		/// </summary>
		public void Dispose()
		{
			this.m_AutoQueueMIS.RegisterEvent -= this.ProcessInComingDataObject;
			this.m_AutoQueueGeneral.RegisterEvent -= this.ProcessOutGoingDataObject;
			this.m_AutoQueueMIS.Dispose();
			this.m_AutoQueueGeneral.Dispose();
		}
	}
	/// <summary>
	/// Shared settings; MISApplication uses MIS_KEY as its component id and MIS_CHANNEL_PATH for
	/// its send channel.
	/// </summary>
	public class ManagerConstant
	{
		public static ManagerConstant Instance = new ManagerConstant();

		public int MIS_KEY = 1;

		/// <summary>
		/// Written in the MSMQ form for a private queue on the local machine.
		/// </summary>
		public string MIS_CHANNEL_PATH = ".\\private$\\broadcast";

		public string servername = "203.0.113.10";

		public string databaseName = "ODIN9105New";

		public string userId = "dbuser";

		public string password = "<password>";

		public string configparameters = "stp_GetConfigurationParameters";

		public string DistributorType = "TCP";

		public string MulticastIp = "239.255.255.255";

		public string UDPPort = "9999";
	}
	/// <summary>
	/// Sends flow messages to the MIS over its send channel and records when the last send
	/// succeeded.
	/// </summary>
	[Serializable]
	public class MISApplication : IMISApplication
	{
		private string m_MISName = string.Empty;

		private MISKey m_MISKey;

		private RemoteAppState m_AppState;

		private OMSTimeStamp m_LastSendTime;

		private object lockObjectSendTime = new object();

		private IMISChannel m_ReadChannel;

		private IMISChannel m_SendChannel;

		private IParser m_Parser;

		private IWorker m_Worker;

		private TraceLog trace = new TraceLog();

		public MISKey AppID
		{
			get
			{
				return this.m_MISKey;
			}
		}

		public string MISName
		{
			get
			{
				return this.m_MISName;
			}
			set
			{
				this.m_MISName = value;
			}
		}

		public RemoteAppState AppState
		{
			get
			{
				return this.m_AppState;
			}
			set
			{
				if (this.m_AppState != value)
				{
					this.m_AppState = value;
				}
			}
		}

		public void WriteLog(string message)
		{
			LazyLogWriter.Instance.LazyWrite(this.trace, message);
		}

		public bool HasInitialized
		{
			get
			{
				return RemoteAppMethods.HasInitialized(this.AppState);
			}
		}

		public bool HasStarted
		{
			get
			{
				return this.AppState == RemoteAppState.RUNNING;
			}
		}

		/// <summary>
		/// The lock makes reads and writes of the last send time take turns, as Send updates it
		/// after each successful send.
		/// </summary>
		public OMSTimeStamp LastSendTime
		{
			get
			{
				lock (this.lockObjectSendTime)
				{
					return this.m_LastSendTime;
				}
			}
			set
			{
				lock (this.lockObjectSendTime)
				{
					this.m_LastSendTime = value;
				}
			}
		}

		public IMISChannel ReadChannel
		{
			get
			{
				return this.m_ReadChannel;
			}
		}

		public IMISChannel SendChannel
		{
			get
			{
				return this.m_SendChannel;
			}
		}

		/// <summary>
		/// Gives false without touching any channel when there is no read channel or it is not in
		/// use.
		/// </summary>
		public bool Purge()
		{
			bool result = false;
			if (this.m_ReadChannel != null && this.m_ReadChannel.InUse)
			{
				result = this.m_ReadChannel.Purge();
			}
			return result;
		}

		public IParser Parser
		{
			get
			{
				return this.m_Parser;
			}
		}

		/// <summary>
		/// Failures here are printed and thrown on, so no half built object, for example one with
		/// no SendChannel, is left to send.
		/// </summary>
		public MISApplication(IWorker worker)
		{
			try
			{
				this.m_Worker = worker;
				this.m_Parser = this.m_Worker.MISParser;
				string path = Environment.CurrentDirectory + "\\Logs";
				string fileName = "ToMIS " + DateTime.Now.ToString("ddMMyyyy-HHmm") + ".txt";
				DirectoryInfo directoryInfo = new DirectoryInfo(path);
				if (!directoryInfo.Exists)
				{
					directoryInfo.Create();
				}
				string logFileName = path + "\\" + fileName;
				this.trace.LogFileName = logFileName;
				this.m_MISKey = new MISKey(new OMSComponentID(ManagerConstant.Instance.MIS_KEY));
				this.m_SendChannel = new MISChannel(ManagerConstant.Instance.MIS_CHANNEL_PATH);
				// Starts the last send time at construction time, before anything has been sent.
				this.LastSendTime = (OMSTimeStamp)DateTime.Now;
			}
			catch (Exception ex)
			{
				Console.WriteLine(OMSException.Format(ex));
				throw ex;
			}
		}

		/// <summary>
		/// Builds "O|" or "I|", then the message text, then "|Error: " and the error when errorFlag
		/// is set; Send always passes the outgoing flag.
		/// </summary>
		private void Log(IFlowMessage msg, bool outMsgFlag, bool errorFlag, string errorMsg)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (outMsgFlag)
			{
				stringBuilder.Append("O");
			}
			else
			{
				stringBuilder.Append("I");
			}
			stringBuilder.Append("|");
			stringBuilder.Append(msg.ToString());
			if (errorFlag)
			{
				stringBuilder.Append("|Error: " + errorMsg);
			}
			this.WriteLog(stringBuilder.ToString());
		}

		/// <summary>
		/// Prefers the message's own ToBytes and falls back to the parser. A null result is
		/// reported as a parse failure and returns before the channel is touched and without
		/// logging. On success the send time is updated and the message logged; otherwise the error
		/// goes to the UI channel and into the log.
		/// </summary>
		public void Send(IFlowMessage msg, IOperationResult oResult)
		{
			byte[] bytes;
			if (msg is IFormatBytes)
			{
				bytes = (msg as IFormatBytes).ToBytes();
			}
			else
			{
				bytes = (byte[])this.Parser.Parse(msg);
			}
			if (bytes == null)
			{
				oResult.Success = false;
				oResult.Message = "Parse Failure.";
				return;
			}
			this.m_SendChannel.XpressSend(bytes, msg.Priority, oResult);
			if (oResult.Success)
			{
				this.LastSendTime = (OMSTimeStamp)DateTime.Now;
				this.Log(msg, true, false, "");
				return;
			}
			UIChannel.Send(oResult.Message);
			this.Log(msg, true, true, oResult.Message);
		}
	}
	/// <summary>
	/// Owns the pipeline's components; its constructor builds the Worker and then runs
	/// InitializeFlow, which wires and starts them.
	/// </summary>
	public class Manager : IDisposable
	{
		public Worker worker;

		private RemotePublisher m_RemotePublisher;

		private RemoteSubscriber m_RemoteSubscriber;

		private InternalManager m_InternalManager;

		private BusinessCalculator m_BusinessCalculator;

		public RemotePublisher MIS_Publisher
		{
			get
			{
				if (this.m_RemotePublisher == null)
				{
					this.m_RemotePublisher = new RemotePublisher(this.worker, this.worker.MISApplication);
				}
				return this.m_RemotePublisher;
			}
		}

		public RemoteSubscriber MIS_Subscriber
		{
			get
			{
				if (this.m_RemoteSubscriber == null)
				{
					this.m_RemoteSubscriber = new RemoteSubscriber(this.worker);
				}
				return this.m_RemoteSubscriber;
			}
		}

		public InternalManager InternalRouter
		{
			get
			{
				if (this.m_InternalManager == null)
				{
					this.m_InternalManager = new InternalManager(this.worker);
				}
				return this.m_InternalManager;
			}
		}

		public BusinessCalculator BusCalculator
		{
			get
			{
				if (this.m_BusinessCalculator == null)
				{
					this.m_BusinessCalculator = new BusinessCalculator(this.worker);
				}
				return this.m_BusinessCalculator;
			}
		}

		public Manager(string[] mainArgs)
		{
			try
			{
				this.worker = new Worker();
				this.InitializeFlow();
			}
			catch (OMSException ex)
			{
				throw ex;
			}
		}

		public void InitializeFlow()
		{
			try
			{
				// Both Initialize calls come first so the queues exist before any callback can
				// feed them. The wiring then runs subscriber to router, router to calculator,
				// calculator back to router, and router to publisher.
				this.InternalRouter.Initialize();
				this.BusCalculator.Initialize();
				this.MIS_Subscriber.Publish = this.InternalRouter.Subscribe;
				this.InternalRouter.PublishData2Cal = this.BusCalculator.Subscribe;
				this.BusCalculator.PublishDataToManager = this.InternalRouter.Subscribe;
				this.InternalRouter.PublishData2MIS = this.MIS_Publisher.Subscribe;
				// Starting here means constructing a Manager already has its threads running.
				this.Start();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Start()
		{
			try
			{
				// The subscriber starts last, after the stages that consume its output are
				// running.
				this.InternalRouter.Start();
				this.BusCalculator.Start();
				this.MIS_Publisher.Start();
				this.MIS_Subscriber.Start();
				this.worker.UIAndLog("BCastExchangeMessages Started.");
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Dispose()
		{
			try
			{
				// Each property creates its component if it does not exist yet; the shared queue
				// holder is disposed only after all four components.
				this.InternalRouter.Dispose();
				this.BusCalculator.Dispose();
				this.MIS_Publisher.Dispose();
				this.MIS_Subscriber.Dispose();
				AutoQueueHolder.Instance.Dispose();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
	/// <summary>
	/// Numeric identifiers, one per named setting, all distinct; no field holds 105.
	/// </summary>
	internal class DataBaseIdentityConstant
	{
		public static DataBaseIdentityConstant Instance = new DataBaseIdentityConstant();

		public int SERVER_NAME = 101;

		public int DATABASE_NAME = 102;

		public int USER_NAME = 103;

		public int USER_PWD = 104;

		public int MIS_QUEUE = 106;

		public int TOP_GAINERS_PRICE_PERCENT_COUNT_ID = 107;

		public int TOP_LOSERS_PRICE_PERCENT_COUNT_ID = 108;

		public int TOP_GAINERS_VOLUME_COUNT_ID = 109;

		public int TOP_GAINERS_VALUE_COUNT_ID = 110;

		public int INSTRUMENT_BROADCAST_INTERVAL = 111;

		public int INSTRUMENT_ID = 112;

		public int INSTRUMENT_MASTER = 113;

		public int CONFIGURATION_MASTER = 114;

		public int MISIP = 115;

		public int MISPORT = 116;

		public int MIS_ATTEMPT = 117;

		public int MIS_RECONNECT = 118;

		public int MIS_POLL_INTERVAL = 119;

		public int HEARTBEATINTERVAL = 120;

		public int ALGORITHM = 121;

		public int TAG_LOGON_RESPONSE_STRUCTURE_SIZE = 122;
	}
	/// <summary>
	/// Holds one configuration parameter's id, name, value and data type, as set by the constructor
	/// or the setters.
	/// </summary>
	internal class ConfigurationParameter
	{
		private OMSConfigurationParameterName m_ParameterName;

		private OMSConfigurationParameterValue m_ParameterValue;

		private CONFIGURATION_PARAMETER_DATATYPE m_ParameterDataType;

		private OMSConfigurationParameterID m_ParameterID;

		public OMSConfigurationParameterName ParameterName
		{
			get
			{
				return this.m_ParameterName;
			}
			set
			{
				this.m_ParameterName = value;
			}
		}

		public OMSConfigurationParameterValue ParameterValue
		{
			get
			{
				return this.m_ParameterValue;
			}
			set
			{
				this.m_ParameterValue = value;
			}
		}

		public CONFIGURATION_PARAMETER_DATATYPE ParameterDataType
		{
			get
			{
				return this.m_ParameterDataType;
			}
			set
			{
				this.m_ParameterDataType = value;
			}
		}

		public OMSConfigurationParameterID ParameterID
		{
			get
			{
				return this.m_ParameterID;
			}
			set
			{
				this.m_ParameterID = value;
			}
		}

		public ConfigurationParameter(OMSConfigurationParameterID key, OMSConfigurationParameterName name, OMSConfigurationParameterValue value, CONFIGURATION_PARAMETER_DATATYPE datatype)
		{
			this.m_ParameterID = key;
			this.m_ParameterName = name;
			this.m_ParameterValue = value;
			this.m_ParameterDataType = datatype;
		}
	}
}
