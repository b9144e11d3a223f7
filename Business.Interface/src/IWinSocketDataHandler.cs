/*
 * Callback contract for socket events: connect, send completion, received bytes, close and errors,
 * each given the sender.
 */
using System;

namespace Business.Interface
{
	public interface IWinSocketDataHandler
	{
		void Connected(object sender);
		void DataSent(object sender);
		void DataReceived(object sender, byte[] bytes);
		void Close(object sender);
		void ErrorOccured(object sender, Exception e);
	}
}
