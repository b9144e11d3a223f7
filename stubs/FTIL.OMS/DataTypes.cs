// Stand-in for the FTIL.OMS.DataTypes framework library (not available here): value types that convert
// to and from the values they wrap, so that they compare as those values.
using System;

namespace FTIL.OMS.DataTypes
{
	public enum CONFIGURATION_PARAMETER_DATATYPE { STRING, NUMBER, BOOLEAN }

	[Serializable]
	public struct OMSPrice
	{
		private double m_Value;
		public static implicit operator OMSPrice(double value) { return new OMSPrice { m_Value = value }; }
		public static implicit operator double(OMSPrice price) { return price.m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSValue
	{
		private double m_Value;
		public static implicit operator OMSValue(double value) { return new OMSValue { m_Value = value }; }
		public static implicit operator double(OMSValue value) { return value.m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSQuantity
	{
		private long m_Value;
		public static implicit operator OMSQuantity(long value) { return new OMSQuantity { m_Value = value }; }
		public static implicit operator long(OMSQuantity quantity) { return quantity.m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSAssetID
	{
		private int m_Value;
		public static implicit operator OMSAssetID(int value) { return new OMSAssetID { m_Value = value }; }
		public static implicit operator int(OMSAssetID assetId) { return assetId.m_Value; }
		public static OMSAssetID Parse(string sAssetId) { return int.Parse(sAssetId); }
		public int CompareTo(OMSAssetID other) { return m_Value.CompareTo(other.m_Value); }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSComponentID
	{
		private int m_Value;
		public OMSComponentID(int value) { m_Value = value; }
		public static implicit operator int(OMSComponentID componentId) { return componentId.m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSTimeStamp
	{
		private DateTime m_Value;
		public static implicit operator OMSTimeStamp(DateTime value) { return new OMSTimeStamp { m_Value = value }; }
		public static implicit operator DateTime(OMSTimeStamp timeStamp) { return timeStamp.m_Value; }
		public override string ToString() { return m_Value.ToString("yyyy-MM-dd HH:mm:ss.fff"); }
	}

	[Serializable]
	public struct OMSConfigurationParameterID
	{
		private int m_Value;
		public static implicit operator OMSConfigurationParameterID(int value) { return new OMSConfigurationParameterID { m_Value = value }; }
		public static implicit operator int(OMSConfigurationParameterID id) { return id.m_Value; }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct OMSConfigurationParameterName
	{
		private string m_Value;
		public static implicit operator OMSConfigurationParameterName(string value) { return new OMSConfigurationParameterName { m_Value = value }; }
		public override string ToString() { return m_Value; }
	}

	[Serializable]
	public struct OMSConfigurationParameterValue
	{
		private string m_Value;
		public static implicit operator OMSConfigurationParameterValue(string value) { return new OMSConfigurationParameterValue { m_Value = value }; }
		public static implicit operator string(OMSConfigurationParameterValue value) { return value.m_Value; }
		public override string ToString() { return m_Value; }
	}
}
