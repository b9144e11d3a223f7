/*
 * Lets an implementer report which COMPONENT_NUMBER value identifies it.
 */
namespace Business.Interface
{
	public interface ICOMPONENT_INFO
	{
		COMPONENT_NUMBER NUMBER{get;}
	}
}
