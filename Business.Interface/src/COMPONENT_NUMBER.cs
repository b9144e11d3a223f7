/*
 * Enumerates four component identifiers, numbered zero to three in declaration order.
 */
namespace Business.Interface
{
	public enum COMPONENT_NUMBER { REMOTE_PUBLISHER, REMOTE_SUBSCRIBER, INTERNAL_MANAGER, BUSINESS_CALCULATOR } 
}
