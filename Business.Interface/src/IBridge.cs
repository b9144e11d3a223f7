/*
 * Declares a message contract: a write-only publish callback, a read-only subscribe callback, and
 * messages that carry a priority.
 */
namespace Business.Interface
{
	public interface IBridge
	{
		IFlowMessageCallBack Publish{set;}
		IFlowMessageCallBack Subscribe{get;} 
	}

	public interface IFlowMessage
	{
		FTIL.OMS.Common.PRIORITY Priority{get;}
	}

	public interface IFlowMessageCallBack
	{
		void Process(object sender, IFlowMessage msg);		
	}
}
