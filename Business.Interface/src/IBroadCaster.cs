/*
 * Contract for a process with start and stop calls plus a settable thread timestamp.
 */
using FTIL.OMS.DataTypes;
namespace Business.Interface
{
	public interface IBroadCaster
	{
		void StartProcess();
		void StopProcess();
		OMSTimeStamp ThreadTime{get;set;}
	}
}
