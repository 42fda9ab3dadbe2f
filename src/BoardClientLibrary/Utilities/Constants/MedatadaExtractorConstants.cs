/*
 * String constants for metadata extraction: file extensions, base and full file names for
 * entities, relations and cubes, and prefixes that mark protocol, procedure and screen items, plus
 * a dataview default font size.
 */
namespace BoardClientLibrary.Utilities.Constants
{
    public class MedatadaExtractorConstants
    {
        public const string XMLExt = ".xml";
        public const string TXTExt = ".txt";

        /// <summary>
        /// Each full name is its base name plus an extension, e.g. "entities" + ".xml" gives
        /// "entities.xml".
        /// </summary>
        public const string EntitiesXMLFile = "entities.xml";
        public const string RelationsXMLFile = "relations.xml";
        public const string CubesXMLFile = "cubes.xml";

        public const string EntitiesFileName = "entities";
        public const string RelationsFileName = "relations";
        public const string CubesFileName = "cubes";

        public const string EntitiesTXTFile = "entities.txt";
        public const string RelationsTXTFile = "relations.txt";
        public const string CubesTXTFile = "cubes.txt";

        //while removing protocols
        public const string ProtocolRemoved = "removed";

        //protocol types
        public const string ProtocolRolapType = "ROLAP-";
        public const string ProtocolODBCType = "ODBC-";
        public const string ProtocolASCIIType = "ASCII-";
        public const string ProtocolSAPType = "SAP-";
        public const string ProtocolConnectorType = "CONNECTOR-";
        public const string ProtocolDrillThroughType = "DRILLTHROUGH-";

        public const string DBProcedureType = "DB-PROC-";

        /// <summary>
        /// "protocol-IDX-" begins with "protocol-", so a prefix test against ProtocolPathPart also
        /// matches these names.
        /// </summary>
        public const string ProtocolIdxPathPart = "protocol-IDX-";

        public const string ProtocolPathPart = "protocol-";

        public const string ProtocolConnectorPathPart = "connector-";

        public const string ScreeenType = "Screen-";

        public const string ProcedureType = "CPSX-PROC-";

        /// <summary>
        /// The class holds only constants, so an instance carries no state.
        /// </summary>
        public MedatadaExtractorConstants()
        {
        }
    }

    public class DataviewConstants
    {
        public const double DefaultFontSize = 11;
    }
}
