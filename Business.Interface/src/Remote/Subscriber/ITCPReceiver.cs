/*
 * Component lifecycle contract with start and stop calls.
 */
namespace Remote.Subscriber
{
	public interface ITCPReceiver
	{
		void StartComponent();
		void StopComponent(); 
	}
}
