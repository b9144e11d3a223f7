/*
 * Starts up the business side of the process and routes console output into a per-run log file.
 * The constructor redirects Console to this StringWriter subclass and names the log file. It then
 * layers settings from two XML files and from database tables onto the shared ManagerConstant,
 * RemoteSubscriberConstants and BusinessConstant singletons. Startup is refused when the combined
 * dealer id is too long or when another process holds the same named mutex. Only after that does
 * it build the business store, parser and application objects, which receive this worker. Order
 * matters, because each later source overwrites earlier ones.
 */
using System;
using System.IO;
using FTIL.OMS.Common;
using FTIL.OMS.DataTypes;
using Remote.Subscriber;
using Business.Interface;
using Business.Store;
using Business.Calculator;

namespace Business.Manager
{
    /// <summary>
    /// Only Write(string) and WriteLine(string) are overridden to log. Other TextWriter overloads
    /// keep StringWriter's behaviour and fill its in-memory buffer instead.
    /// </summary>
    public class Worker : StringWriter, IWorker
    {
        IDBAccessor m_dbAccessor;
        DBConfig m_Config;

        IBusinessStore m_Store;
        IParser m_MISParser;
        IMISApplication m_MISApplication;
        System.Threading.Mutex m_InstanceMutex;

        /// <summary>
        /// BuildConfigurationParameters sets this to FIXGWId and RecoveryInstanceId joined by an
        /// underscore, and the constructor then appends it to the dealer id.
        /// </summary>
        public string OCInstanceId = "";
        /// <summary>
        /// Starts as AUTH_DEALERID from the XML and becomes that value, an underscore and
        /// OCInstanceId. The result names the instance mutex.
        /// </summary>
        public string sLogonDealerId = "";


        public IDBAccessor DbAccessor
        {
            get
            {
                return m_dbAccessor;
            }
        }
        public IBusinessStore Store
        {
            get
            {
                return m_Store;
            }
        }
        public IParser MISParser
        {
            get
            {
                return m_MISParser;
            }
        }

        /// <summary>
        /// Once the constructor has called Console.SetOut(this), Console.WriteLine(string) ends up
        /// here.
        /// </summary>
        public override void WriteLine(string s)
        {
            WriteLog(s);
        }

        public override void Write(string s)
        {
            WriteLog(s);
        }
        public TraceLog Trace
        {
            get
            {
                // This is the same singleton whose LogFileName the constructor sets, so every
                // message goes to that file.
                return TraceLog.Instance;
            }
        }

        /// <summary>
        /// Messages are dropped unless LOG_ENABLE_TOFILE is true. That flag is set from the XML
        /// settings only late in the constructor, so earlier startup messages depend on the value
        /// it already had.
        /// </summary>
        private void WriteLog(string message)
        {
            //Writing in the Text file In case LOG_ENABLE_TOFILE true
            if (BusinessConstant.Instance.LOG_ENABLE_TOFILE)
            {
                LazyLogWriter.Instance.LazyWrite(Trace, message);
            }
        }

        public void Log(string stringMsg)
        {
            WriteLog(stringMsg);
        }

        public void UIAndLog(string stringMsg)
        {
            WriteLog(stringMsg);
            // The text also goes to UIChannel.Send, so startup progress and errors are reported
            // beyond the log file.
            UIChannel.Send(stringMsg);
        }
        
        public void Log(IFlowMessage msg, string stringMsg)
        {
            WriteLog(stringMsg);
        }

        public Worker()
        {
            try
            {
                // The redirect comes first, so console output from the rest of startup, including
                // Config's write-failure messages, passes through WriteLog.
                Console.SetOut(this);

                string path = AppDomain.CurrentDomain.BaseDirectory.ToString();

                string sFoldername = path + "\\Logs";

                string sFileName;

                // The stamp format has 13 characters, and PadRight(14) adds one space, so the name
                // reads "ProcessLogs <stamp> .txt". Runs started within the same minute get the
                // same file name.
                sFileName = "ProcessLogs " + DateTime.Now.ToString("ddMMyyyy-HHmm").PadRight(14) + ".txt";


                DirectoryInfo d = new DirectoryInfo(sFoldername);

                if (!d.Exists)
                {
                    d.Create();
                }

                string CompleteFilePath = sFoldername + "\\" + sFileName;
                // The path is set before the first UIAndLog, so no startup message is written
                // without a target file.
                TraceLog.Instance.LogFileName = CompleteFilePath;

                m_Config = new DBConfig(ManagerConstant.Instance.servername, ManagerConstant.Instance.databaseName, ManagerConstant.Instance.userId,
                    ManagerConstant.Instance.password, ManagerConstant.Instance.MIS_CHANNEL_PATH, ManagerConstant.Instance.DistributorType,
                    ManagerConstant.Instance.MulticastIp, ManagerConstant.Instance.UDPPort);
                // BCastExchangeMessages.xml must exist in the base directory. ReadXML has no
                // catch, so a missing file ends the constructor with the I/O exception. Its values
                // replace the ManagerConstant defaults passed to the DBConfig constructor.
                m_Config.ReadXML(path + "\\BCastExchangeMessages.xml");
                SetConfigFromXML(m_Config);

                // The second file's DB credentials, multicast address and MIS addresses overwrite
                // those read above. SetConfigFromXML_NetNetGateway then pushes them into
                // ManagerConstant before the connection opens.
                m_Config.ReadXML_NetNetGateway(path + "..\\Config4_6.xml");
                SetConfigFromXML_NetNetGateway(m_Config);

                m_dbAccessor = new DBAccessor();

                UIAndLog("SQL Connection Initializing.");
                // The connection uses the ManagerConstant values, which at this point come from
                // the second XML file wherever it supplied them.
                if (!m_dbAccessor.EstablishConnection(ManagerConstant.Instance.servername,
                    ManagerConstant.Instance.databaseName, ManagerConstant.Instance.userId, ManagerConstant.Instance.password))
                {
                    string strError = "SQL Connection Failed";

                    UIAndLog(strError);
                    // This plain Exception is not an OMSException, so the handler at the end of
                    // the constructor does not log it again.
                    throw new Exception(strError);
                }

                // This must follow the connection, because it queries the database for the
                // instance id and for parameters that may overwrite the server, credentials and
                // MIS settings. Changing the server or credentials here does not reconnect.
                BuildConfigurationParameters();

                
                // AUTH_DEALERID "D1" and OCInstanceId "7_2" give "D1_7_2". With no AUTH_DEALERID
                // the result starts with an underscore.
                sLogonDealerId = sLogonDealerId.Trim() + "_" + OCInstanceId;
                // The check runs after combining, so the appended instance id counts toward the
                // 16-character limit.
                if (sLogonDealerId.Trim().Length > 16)
                {
                    string strError = "Invalid DEALERID(" + sLogonDealerId + ") Valid Length between(1-16).";
                    UIAndLog(strError);
                    throw new Exception(strError);
                }

                #region "Check multi instance"
                try
                {
                    bool createdNew = true;
                    // A named mutex keyed on the combined dealer id lets only one process per
                    // dealer and instance run. The worker keeps the mutex for as long as it lives.
                    m_InstanceMutex = new System.Threading.Mutex(false, sLogonDealerId, out createdNew);
                    if (!createdNew)
                    {
                        System.Diagnostics.Process instance = System.Diagnostics.Process.GetCurrentProcess();

                        string strError = instance.Modules[0].ModuleName 
                                            + " is already running with DealerId : " + sLogonDealerId;

                        System.Windows.Forms.MessageBox.Show(strError, instance.Modules[0].ModuleName);
                        instance.Kill();
                        UIAndLog(strError);
                        throw new Exception(strError);
                    }
                }
                catch(Exception ex)
                {
                    // Any exception in this region, including the already-running case, is
                    // replaced by a plain "Startup Failed." exception.
                    string strError="Startup Failed.";
                    UIAndLog(strError);
                    throw new Exception(strError);
                }
                #endregion

                UIAndLog("DB Server : " + ManagerConstant.Instance.servername);
                UIAndLog("DB Name   : " + ManagerConstant.Instance.databaseName);
                UIAndLog("DealerId  : " + sLogonDealerId);


                RemoteSubscriberConstants.Instance.DistributorType = m_Config.DistributorType;
                RemoteSubscriberConstants.Instance.MulticastIp = m_Config.MulticastIp;
                // Convert.ToInt32 throws FormatException if UDPPort is not numeric, and the
                // OMSException handler below does not catch it.
                RemoteSubscriberConstants.Instance.UDP_PORT = Convert.ToInt32(m_Config.UDPPort);
                RemoteSubscriberConstants.Instance.EnableIRDChanges = m_Config.EnableIRDChanges;
                RemoteSubscriberConstants.Instance.EnableLogMsgCode = m_Config.EnableLogMsgCode;

                // An empty or all-zero LocalIp leaves the subscriber's existing value in place.
                if (m_Config.LocalIp != "" && m_Config.LocalIp != "0.0.0.0")
                {
                    RemoteSubscriberConstants.Instance.LocalIp = m_Config.LocalIp;
                }
                if (m_Config.UDPIp != "" && m_Config.UDPIp != "0.0.0.0")
                {
                    RemoteSubscriberConstants.Instance.UDPIp = m_Config.UDPIp;
                }
                else
                {
                    // Falls back to MIS_IP, which now holds whichever came last: the second XML
                    // file's TCPIP entry or the database MISIP parameter.
                    RemoteSubscriberConstants.Instance.UDPIp = RemoteSubscriberConstants.Instance.MIS_IP;
                }

               
                #region
                BusinessConstant.Instance.ENABLE_PRICEFACTOR = m_Config.EnablePriceFactor;
                // From here on WriteLog follows the XML setting instead of the earlier value.
                BusinessConstant.Instance.LOG_ENABLE_TOFILE = m_Config.EnableLogToFile;
                BusinessConstant.Instance.OMS_VIRSION_IOB = m_Config.OMSVersionIOB;
                BusinessConstant.Instance.RECONNECT_ENABLE = m_Config.ReconnectEnable;
                BusinessConstant.Instance.ISRational = m_Config.RationalBinaries;
                
                // The value is assigned only when the option is on. Otherwise BusinessConstant
                // keeps whatever it already holds.
                if (RemoteSubscriberConstants.Instance.EnableIRDChanges == true)
                {
                    BusinessConstant.Instance.ENABLE_IRD_CHANGES = 10000;
                }
                #endregion

                UIAndLog("Configuration Parameter Initialized");

                // The store receives this worker and initializes from the database, so it is built
                // only after every constant has been set.
                BuildStore();

                UIAndLog("Store Initialized");

                m_MISParser = new MISParser();
                // Created after the parser and store exist, and handed this worker.
                m_MISApplication = new MISApplication(this);
            }
            catch (OMSException exp)
            {
                // Only OMSException is logged and rethrown here. Other exceptions leave the
                // constructor without this message.
                UIAndLog(OMSException.Format(exp));
                throw exp;
            }
        }

        /// <summary>
        /// QueuePath replaces the channel path only when it is non-blank, while DistributorType is
        /// copied even when empty. A non-empty AUTH_DEALERID becomes the starting dealer id.
        /// </summary>
        private void SetConfigFromXML(DBConfig config)
        {
            if (config.QueuePath != null && config.QueuePath.ToString().Trim() != string.Empty)
            {
                ManagerConstant.Instance.MIS_CHANNEL_PATH = config.QueuePath;
            }

            ManagerConstant.Instance.DistributorType = config.DistributorType;

            // ReconnectEnable is already a bool. SetConfigFromXML_NetNetGateway sets the same flag
            // again, and the MIS_RECONNECT database parameter can override it later.
            RemoteSubscriberConstants.Instance.MIS_RECONNECT_ON_DISCONNECT = Convert.ToBoolean(config.ReconnectEnable);

            if (config.AUTH_DEALERID != string.Empty)
            {
                SetLogonDealerId(config.AUTH_DEALERID);
            }
        }

        /// <summary>
        /// Overwrites the ManagerConstant DB settings unconditionally. An attribute missing from
        /// the second file leaves m_Config holding the BCastExchangeMessages.xml value, and that
        /// value is what gets copied.
        /// </summary>
        private void SetConfigFromXML_NetNetGateway(DBConfig config)
        {
            ManagerConstant.Instance.servername = config.DBServer;
            ManagerConstant.Instance.databaseName = config.Database;
            ManagerConstant.Instance.userId = config.UserId;
            ManagerConstant.Instance.password = config.Password;
            ManagerConstant.Instance.MulticastIp = config.MulticastIp;
            ManagerConstant.Instance.UDPPort = config.UDPPort;

            RemoteSubscriberConstants.Instance.MIS_IP = config.MISTCPIP;
            // int.Parse throws if the TCPPort entry is not numeric, which stops startup.
            RemoteSubscriberConstants.Instance.MIS_PORT = int.Parse(config.MISTCPPORT.Trim().ToString());

            RemoteSubscriberConstants.Instance.MIS_RECONNECT_ON_DISCONNECT = Convert.ToBoolean(config.ReconnectEnable);
        }

        public void SetLogonDealerId(string sUserId)
        {
            this.sLogonDealerId = sUserId;
        }
        public string GetLogonDealerId()
        {
            return this.sLogonDealerId;
        }

        public void BuildConfigurationParameters()
        {
            try
            {
                // Only the first row is used. No table or no rows throws a plain Exception, which
                // the OMSException handler does not catch, so startup ends.
                string sQuery = "SELECT * FROM tbl_FIXRecoveryInstanceDetails where FIXGWId = (select OCDealerID from OCDealerSettings)";
                System.Data.DataSet storeConfig = m_dbAccessor.ExecuteQuery(sQuery, null);

                if (storeConfig != null && storeConfig.Tables.Count > 0)
                {
                    System.Data.DataTable dtbl = storeConfig.Tables[0];
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        OCInstanceId = dtbl.Rows[0]["FIXGWId"].ToString() + "_" + (dtbl.Rows[0]["RecoveryInstanceId"].ToString());
                    }
                    else
                    {
                        throw new Exception("Invalid FIXRecoveryInstanceDetails.");
                    }
                }
                else
                {
                    throw new Exception("Invalid FIXRecoveryInstanceDetails.");
                }

                // The query text comes from ManagerConstant.configparameters. A
                // CONFIGURATION_MASTER row in the result changes it only for later calls, not for
                // this query.
                System.Data.DataSet configParameters = m_dbAccessor.ExecuteQuery(ManagerConstant.Instance.configparameters, null);
                foreach (System.Data.DataRow row in configParameters.Tables[0].Rows)
                {
                    // Columns are read by position: id, name, value, then datatype.
                    UpdateConfigurationParameters(new ConfigurationParameter((OMSConfigurationParameterID)Convert.ToInt32(row[0]),
                        (OMSConfigurationParameterName)row[1].ToString(), (OMSConfigurationParameterValue)row[2].ToString(),
                        (CONFIGURATION_PARAMETER_DATATYPE)Convert.ToInt32(row[3])));
                }
            }
            catch (OMSException exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Compares the id with each known parameter in turn and applies the first match, and
        /// unknown ids are ignored. Parse failures throw FormatException, which the OMSException
        /// handler does not catch, so they end startup.
        /// </summary>
        private void UpdateConfigurationParameters(ConfigurationParameter cParam)
        {
            try
            {
                if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.USER_PWD)
                {
                    // m_Config and ManagerConstant are updated together so that they stay in step.
                    m_Config.Password = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.password = m_Config.Password;
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.SERVER_NAME)
                {
                    m_Config.DBServer = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.servername = m_Config.DBServer;
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.DATABASE_NAME)
                {
                    m_Config.Database = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.databaseName = m_Config.Database;
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.USER_NAME)
                {
                    m_Config.UserId = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.userId = m_Config.UserId;
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MIS_QUEUE)
                {
                    m_Config.QueuePath = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.MIS_CHANNEL_PATH = m_Config.QueuePath;
                }
                    #region "Calculator"
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.INSTRUMENT_BROADCAST_INTERVAL)
                {
                    CalculatorConstant.Instance.STP_BROADCAST_INTERVAL_MAPPING = cParam.ParameterValue.ToString().Trim();
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.INSTRUMENT_ID)
                {
                    BusinessConstant.Instance.STP_INSTRUMENT_ID = cParam.ParameterValue.ToString().Trim();
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.INSTRUMENT_MASTER)
                {
                    BusinessConstant.Instance.STP_INSTRUMENT_MASTER = cParam.ParameterValue.ToString().Trim();
                }
                #endregion
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.CONFIGURATION_MASTER)
                {
                    m_Config.ConfigurationParameter = cParam.ParameterValue.ToString().Trim();
                    ManagerConstant.Instance.configparameters = m_Config.ConfigurationParameter;
                }

                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.TAG_LOGON_RESPONSE_STRUCTURE_SIZE)
                {
                    RemoteSubscriberConstants.Instance.TAG_LOGON_RESPONSE_STRUCTURE_SIZE = int.Parse(cParam.ParameterValue.ToString().Trim());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MISIP)
                {
                    RemoteSubscriberConstants.Instance.MIS_IP = cParam.ParameterValue.ToString().Trim();
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MISPORT)
                {
                    RemoteSubscriberConstants.Instance.MIS_PORT = int.Parse(cParam.ParameterValue.ToString().Trim());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MIS_ATTEMPT)
                {
                    // Unlike the branches above, this value is parsed without Trim, though
                    // int.Parse itself accepts surrounding whitespace.
                    RemoteSubscriberConstants.Instance.MIS_CONNECTION_ATTEMPT = int.Parse(cParam.ParameterValue.ToString());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MIS_POLL_INTERVAL)
                {
                    RemoteSubscriberConstants.Instance.HEARTBEAT_IDLE_MIS_POLL_INTERVAL = int.Parse(cParam.ParameterValue.ToString());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.HEARTBEATINTERVAL)
                {
                    RemoteSubscriberConstants.Instance.HEARTBEAT_INTERVAL = int.Parse(cParam.ParameterValue.ToString());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.MIS_RECONNECT)
                {
                    // The database is read after both XML files, so this value overrides the XML
                    // ReconnectEnable setting.
                    RemoteSubscriberConstants.Instance.MIS_RECONNECT_ON_DISCONNECT = Convert.ToBoolean(cParam.ParameterValue.ToString());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.ALGORITHM)
                {
                    RemoteSubscriberConstants.Instance.COMPRESSION_ALGORITHM = short.Parse(cParam.ParameterValue.ToString());
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.TOP_GAINERS_PRICE_PERCENT_COUNT_ID)
                {
                    BusinessConstant.Instance.TOP_GAINERS_PRICE_PERCENT_COUNT = Convert.ToInt32((string)cParam.ParameterValue);
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.TOP_LOSERS_PRICE_PERCENT_COUNT_ID)
                {
                    BusinessConstant.Instance.TOP_LOSERS_PRICE_PERCENT_COUNT =Convert.ToInt32((string)cParam.ParameterValue);
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.TOP_GAINERS_VOLUME_COUNT_ID)
                {
                    BusinessConstant.Instance.TOP_GAINERS_VOLUME_COUNT = Convert.ToInt32((string)cParam.ParameterValue);
                }
                else if (cParam.ParameterID == (OMSConfigurationParameterID)DataBaseIdentityConstant.Instance.TOP_GAINERS_VALUE_COUNT_ID)
                {
                    BusinessConstant.Instance.TOP_GAINERS_VALUE_COUNT = Convert.ToInt32((string)cParam.ParameterValue);
                }
            }
            catch (OMSException exp)
            {
                Log(OMSException.Format(exp));
            }
        }

        public IMISApplication MISApplication
        {
            get
            {
                return m_MISApplication;
            }
        }

        /// <summary>
        /// Creates the store bound to this worker and loads it from the database. The constructor
        /// calls it once, after all configuration is in place.
        /// </summary>
        private void BuildStore()
        {
            m_Store = new BusinessStore(this);
            m_Store.DBInitialize();
        }
    }
}
