/*
 * Loads and saves a settings object as ASCII XML and decodes hex-prefixed setting values. Config
 * carries the XmlSerializer round trip: ReadXML deserializes a fresh object of the caller's
 * runtime type and hands it to the virtual SetNewValues, which DBConfig overrides to copy its
 * settings into the live instance. DBConfig also reads a second, differently shaped XML file by
 * walking nodes by position, and passes its password attribute through DecryptData, which relies
 * on ConvertHexToStr. Both helpers report bad input by returning null rather than throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace Business.Manager
{
    [Serializable]
    public class Config
    {
        /// <summary>
        /// Nothing is caught here, so a missing file or XML that does not match this type throws to
        /// the caller. The file is read as ASCII, so any non-ASCII byte is read as '?'.
        /// </summary>
        public void ReadXML(string filepath)
        {
            using (StreamReader sr = new StreamReader(filepath, Encoding.ASCII))
            {
                // GetType gives the runtime type, so on a DBConfig the serializer expects and
                // produces DBConfig elements rather than base Config ones.
                Type t = GetType();
                XmlSerializer xs = new XmlSerializer(t);

                Config tempConfig;
                // Deserialize builds a separate object, and this instance stays unchanged until
                // SetNewValues copies values from it.
                tempConfig = (Config)xs.Deserialize(sr);

                SetNewValues(tempConfig);
            }
        }

        /// <summary>
        /// Overwrites any existing file, because append is false. It writes the public fields of
        /// the runtime type as ASCII XML.
        /// </summary>
        public void WriteXML(string filepath)
        {
            using (StreamWriter sw = new StreamWriter(filepath, false, Encoding.ASCII))
            {
                Type t = GetType();
                XmlSerializer xs = new XmlSerializer(t);

                xs.Serialize(sw, this);
            }
        }

        /// <summary>
        /// ReadXML calls this hook with the freshly deserialized object. The base version does
        /// nothing, so a plain Config reads a file without changing itself.
        /// </summary>
        protected virtual void SetNewValues(Config tempConfig)
        {
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte, so "0A1F" gives {10, 31}. The array holds
        /// Length / 2 bytes and the loop stops before Length - 1, so with an odd length the last
        /// digit is dropped: "ABC" yields one byte. A non-hex pair or a null string throws inside
        /// the try, and the method returns null.
        /// </summary>
        public static byte[] ConvertHexToStr(string sHexString)
        {
            try
            {
                int nLength = sHexString.Length;

                int _retNumberLen = nLength / 2;
                byte[] _retValue = new byte[_retNumberLen];
                int _intIndex = 0;

                for (int _CurIndex = 0; _CurIndex < nLength - 1; _CurIndex += 2)
                {
                    string _CurHex = sHexString.Substring(_CurIndex, 2);
                    int _CurInt;

                    _CurInt = Convert.ToInt32(_CurHex, 16);

                    _retValue[_intIndex] = (byte)_CurInt;

                    _intIndex = _intIndex + 1;
                }
                return _retValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string DecryptData(string sData)
        {
            try
            {
                // A blank or whitespace-only value returns an empty string before any prefix
                // check. A null value throws here and the catch returns null.
                if (sData.Trim() == string.Empty)
                {
                    return string.Empty;
                }
                // Only values longer than two characters that lack the 0x prefix come back
                // unchanged. Prefixed values, and non-blank values of one or two characters, go on
                // to the hex path.
                if (sData.Length > 2 && sData.Substring(0, 2) != "0x")
                {
                    return sData;
                }
                byte[] _Data;
                // Decodes everything after the first two characters as hex.
                _Data = Config.ConvertHexToStr(sData.Substring(2, sData.Length - 2));
                if (_Data != null)
                {
                    string sRetData;
                    sRetData = Encoding.ASCII.GetString(_Data);
                    // Drops two characters from each end of the decoded text, so six decoded
                    // characters leave the middle two. With fewer than four characters Substring
                    // throws and the catch returns null.
                    sRetData = sRetData.Substring(2, sRetData.Length - 4);
                    return sRetData;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the current values only when the file does not already exist, so an existing file
        /// is never replaced. The relative name resolves against the process's current directory.
        /// Write failures are only printed to the console.
        /// </summary>
        public void WriteIntialConfigToXML()
        {
            FileInfo fi = new FileInfo("BCastExchangeMessages.xml");
            if (fi.Exists)
                return;
            try
            {
                WriteXML("BCastExchangeMessages.xml");
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

    }

    /// <summary>
    /// XmlSerializer writes and reads these public fields. When an element is missing from the
    /// file, the field keeps its initializer value, because the serializer creates the object
    /// through the parameterless constructor.
    /// </summary>
    public class DBConfig : Config
    {
        /// <summary>
        /// Worker can replace this from the database. SetNewValues does not copy it, so a value
        /// read from XML never reaches the live object.
        /// </summary>
        public string ConfigurationParameter = "Stp_GetConfigurationParameters";

        public string DBServer;
        public string Database;
        public string UserId;
        public string Password;
        public string QueuePath;
        public string DistributorType = "TCP";
        public string MulticastIp = "239.255.255.255";
        public string LocalIp = "";
        public string UDPIp = "";
        public string UDPPort = "9999";
        public bool EnableIRDChanges = false;

        public bool EnablePriceFactor = false;
        public bool EnableLogToFile = true;
        public bool OMSVersionIOB = false;
        public bool ReconnectEnable = false;
        public bool RationalBinaries = false;

        public string MISTCPIP = "172.25.102.58";
        public string MISTCPPORT = "7013";
        public string MISUDPIP = "172.25.102.58";
        public string MISUDPPORT = "8013";

        public string AUTH_DEALERID = "";
        public bool EnableLogMsgCode = false;


        public DBConfig(string server, string database, string userid, 
                            string password, string path, string DistType, string MultiIP, string Port)
        {
            DBServer = server;
            Database = database;
            UserId = userid;
            Password = password;
            QueuePath = path;
            DistributorType = DistType;
            MulticastIp = MultiIP;
            UDPPort = Port;
        }

        /// <summary>
        /// XmlSerializer needs this constructor to create the object it fills.
        /// </summary>
        public DBConfig()
        {
        }

        /// <summary>
        /// Reads a file whose layout is fixed by position. The root's first child has a first
        /// child, and that node's first child carries the SERVER, DATABASE, UID and PWD attributes.
        /// The node after it has a first child whose children each hold name and data attributes.
        /// Unknown names are skipped, and a missing node throws. Every error is rethrown, so true
        /// is the only value returned.
        /// </summary>
        public bool ReadXML_NetNetGateway(string filepath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources the file refers to are not fetched.
                doc.XmlResolver = null;
                doc.Load(filepath);

                XmlNode root = doc.DocumentElement;
                // Child positions count comment nodes too, so a comment placed before a section
                // shifts every later lookup.
                XmlNode nodeSettings = root.FirstChild;

                XmlNode nodeUDP = nodeSettings.FirstChild;
                XmlNode nodeDB = nodeUDP.FirstChild;

                for (int index = 0; index < nodeDB.Attributes.Count; index++)
                {
                    switch (nodeDB.Attributes[index].Name)
                    {
                        case "SERVER":
                            DBServer = nodeDB.Attributes[index].Value.ToString();
                            break;
                        case "DATABASE":
                            Database = nodeDB.Attributes[index].Value.ToString();
                            break;
                        case "UID":
                            UserId = nodeDB.Attributes[index].Value.ToString();
                            break;
                        case "PWD":
                            // The password goes through DecryptData, so a 0x-prefixed value is hex
                            // decoded and a longer plain value is kept as written.
                            Password = Config.DecryptData(nodeDB.Attributes[index].Value.ToString());
                            break;
                    }
                }

                XmlNode nodeParamters = nodeDB.NextSibling;
                XmlNode nodeMISDetails = nodeParamters.FirstChild;

                foreach (XmlNode node in nodeMISDetails.ChildNodes)
                {
                    // Every child must carry a name attribute, or indexing the null result throws.
                    // Names are matched case-sensitively.
                    switch (node.Attributes["name"].Value.ToString())
                    {
                        case "IP":
                            MulticastIp = node.Attributes["data"].Value.ToString();
                            break;
                        case "TCPIP":
                            MISTCPIP = node.Attributes["data"].Value.ToString();
                            break;
                        case "Port":
                            UDPPort = node.Attributes["data"].Value.ToString();
                            break;
                        case "TCPPort":
                            MISTCPPORT = node.Attributes["data"].Value.ToString();
                            break;
                    }                    
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return true;
        }

        /// <summary>
        /// Copies the deserialized values onto this instance one field at a time. A newly added
        /// field is loaded by ReadXML only if it is also copied here.
        /// </summary>
        protected override void SetNewValues(Config tempConfig)
        {
            DBConfig t = (DBConfig)tempConfig;
            Password = t.Password;
            UserId = t.UserId;
            Database = t.Database;
            DBServer = t.DBServer;
            QueuePath = t.QueuePath;
            DistributorType = t.DistributorType;
            MulticastIp = t.MulticastIp;
            UDPPort = t.UDPPort;
            EnableIRDChanges = t.EnableIRDChanges;
            EnablePriceFactor = t.EnablePriceFactor;
            EnableLogToFile = t.EnableLogToFile;
            OMSVersionIOB = t.OMSVersionIOB;
            ReconnectEnable = t.ReconnectEnable;

            LocalIp = t.LocalIp;
            UDPIp = t.UDPIp;

            RationalBinaries = t.RationalBinaries;
            MISTCPIP = t.MISTCPIP;
            MISTCPPORT = t.MISTCPPORT;
            MISUDPIP = t.MISUDPIP;
            MISUDPPORT = t.MISUDPPORT;

            AUTH_DEALERID = t.AUTH_DEALERID;
            EnableLogMsgCode = t.EnableLogMsgCode;
        }
    }
}
