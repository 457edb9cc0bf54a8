using Scada.Lang;
using System.Xml;

namespace Scada.Server
{
    /// <summary>
    /// Listener options.
    /// <para>Настройки службы приема данных.</para>
    /// </summary>
    [Serializable]
    public class ListenerOptions
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ListenerOptions()
        {
            // Defaults stay in force for any child element missing from the XML, because loading
            // passes the current value as the fallback.
            Port = 10000;
            Timeout = 10000;
            SecretKey = null;
        }


        /// <summary>
        /// Gets or sets the port listened by the service.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the maximum time of TCP connection inactivity, ms.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets or sets the secret key used for authentication. Can be null.
        /// </summary>
        public byte[] SecretKey { get; set; }


        /// <summary>
        /// Loads the options from the XML node.
        /// </summary>
        public void LoadFromXml(XmlNode xmlNode)
        {
            if (xmlNode == null)
                throw new ArgumentNullException(nameof(xmlNode));

            Port = xmlNode.GetChildAsInt("Port", Port);
            Timeout = xmlNode.GetChildAsInt("Timeout", Timeout);
            // An absent or empty SecretKey element means no key, so the property goes back to null
            // rather than keeping an earlier value.
            string secretKeyStr = xmlNode.GetChildAsString("SecretKey", "");

            if (string.IsNullOrEmpty(secretKeyStr))
            {
                SecretKey = null;
            }
            else
            {
                SecretKey = ScadaUtils.HexToBytes(secretKeyStr, false, true);

                // Only a 32-byte key is accepted; any other decoded length stops loading with a
                // ScadaException naming SecretKey.
                if (SecretKey.Length != 32)
                    throw new ScadaException(CommonPhrases.InvalidParamVal, nameof(SecretKey));
            }
        }

        /// <summary>
        /// Saves the options to the XML node.
        /// </summary>
        public void SaveToXml(XmlElement xmlElem)
        {
            if (xmlElem == null)
                throw new ArgumentNullException(nameof(xmlElem));

            xmlElem.AppendElem("Port", Port);
            xmlElem.AppendElem("Timeout", Timeout);
            // Port and Timeout are written before SecretKey, so the saved element order matches
            // the order they are read.
            xmlElem.AppendElem("SecretKey", ScadaUtils.BytesToHex(SecretKey));
        }
    }
}
