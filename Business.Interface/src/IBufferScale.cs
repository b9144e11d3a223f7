/*
 * Exposes a single read-only integer magnitude.
 */
namespace Business.Interface
{
	public interface IBufferScale
	{
		int Magnitude{get;}
	}
}
