/*
 * Contract giving access to a database accessor, business store and parser, with logging overloads
 * and a get/set pair for a logon dealer id.
 */
using FTIL.OMS.Common;

namespace Business.Interface
{
	public interface IWorker
	{
		IDBAccessor DbAccessor{ get;}
		IBusinessStore Store{ get;}
		IParser MISParser {get; }

		void Log (IFlowMessage message, string stringMsg);
       
		void Log(string stringMsg);
		void UIAndLog(string stringMsg);
		void SetLogonDealerId(string sUserId);
		string GetLogonDealerId();
	}
}
