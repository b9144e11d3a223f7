/*
 * Contract to parse and format objects and read a short code from raw bytes.
 */
namespace Business.Interface
{
	public interface IParser
	{		
		object Parse(object obj);		
		object Format(object obj);	
		short GetCode(byte[] data);
	}
}
