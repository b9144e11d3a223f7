/*
 * Contract for a receiver of untyped data with a settable Type filter.
 */
using System;

namespace Remote.Subscriber
{
	public interface IReceiverHandler
	{
		void DataReceived (object data);
		Type FilterType {get;set;}
	}	
}
