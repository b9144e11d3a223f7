/*
 * Contract for objects that can turn themselves into a byte array.
 */
namespace Business.Interface
{
	public interface IFormatBytes
	{		
		byte[] ToBytes();
	}
}
