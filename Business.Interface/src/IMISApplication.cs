/*
 * Contract for an application endpoint keyed by MISKey, holding state, init and start flags, a
 * parser and separate send and read channels, able to send messages, log and purge.
 */
using FTIL.OMS.PSC.RemoteAppFramework;
using FTIL.OMS.DataTypes;
using FTIL.OMS.Common;

namespace Business.Interface
{
	public interface IMISApplication
	{  
		MISKey AppID{get;}
		string MISName{set;get;}
		RemoteAppState AppState{get; set;}
		
		bool HasInitialized{get;}
		bool HasStarted{get;}
		OMSTimeStamp LastSendTime{get; set;}
		
		IParser Parser{get;}
		IMISChannel SendChannel{get;}
		IMISChannel ReadChannel{get;}
		
		void Send(IFlowMessage msg, IOperationResult oResult);
		void WriteLog(string message);
		bool Purge();
	}
}
