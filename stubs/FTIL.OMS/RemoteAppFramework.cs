// Stand-in for the FTIL.OMS.PSC.RemoteAppFramework library (not available here): the remote application
// states.
namespace FTIL.OMS.PSC.RemoteAppFramework
{
	public enum RemoteAppState { NONE, INITIALIZED, RUNNING, STOPPED }

	public class RemoteAppMethods
	{
		public static bool HasInitialized(RemoteAppState state)
		{
			return state != RemoteAppState.NONE;
		}
	}
}
