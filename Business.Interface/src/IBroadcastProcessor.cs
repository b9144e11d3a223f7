/*
 * Lifecycle contract with separate initialize, start and stop calls.
 */
namespace Business.Interface
{
	public interface IBroadcastProcessor
	{
		void Initialize();
		void Start();
		void Stop();
	}
}
