/*
 * Lifecycle contract exposing only start and stop.
 */
namespace Business.Interface
{
	public interface IRemoteSubscriber
	{
		void Start();
		void Stop();
	}
}
