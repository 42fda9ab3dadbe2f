using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A data reader protocol that reads the result of an SQL select through an ODBC connection.
    /// </summary>
    [Serializable]
    public class ODBCDataReadProtocol
    {
        private readonly ODBCConnection _protocolConnection = new ODBCConnection();

        public ODBCConnection ProtocolConnection
        {
            get { return _protocolConnection; }
        }

        public string SqlSelect { get; set; }
    }

    /// <summary>
    /// The ODBC connection of a protocol.
    /// </summary>
    [Serializable]
    public class ODBCConnection
    {
        /// <summary>
        /// The name (or connection string) of the ODBC source.
        /// </summary>
        public string ConName { get; set; }
    }
}
