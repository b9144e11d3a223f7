/*
 * Contract for a directional channel with a path key and in-use flag that sends prioritized byte
 * arrays and can purge.
 */
using FTIL.OMS.Common;

namespace Business.Interface
{
	public interface IMISChannel
	{
		MSMQChannelKey ChannelPath{get;set;}
		DIRECTIONAL Direction{get;set;}
		bool InUse{get;set;}
		bool Purge();
		void XpressSend(byte[] byteArray, PRIORITY ePRIORITY, IOperationResult oResult);
	}
}
