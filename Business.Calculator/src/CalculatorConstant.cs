/*
 * Names the stored procedure that supplies each instrument name's broadcast interval.
 */
namespace Business.Calculator
{
	public class CalculatorConstant
	{
		public static CalculatorConstant Instance = new CalculatorConstant();

		public string STP_BROADCAST_INTERVAL_MAPPING = "stp_GetBroadcastIntervalMapping";
	}
}
