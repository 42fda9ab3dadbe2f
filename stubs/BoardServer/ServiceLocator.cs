// Stand-in for the Board server service that the client reaches through ServiceLocator.BoardServerService.
using BoardServerInterface;

namespace BoardSharedStructures
{
    public static partial class ServiceLocator
    {
        private static readonly BoardServerService _boardServerService = new BoardServerService();

        public static BoardServerService BoardServerService
        {
            get { return _boardServerService; }
        }
    }
}

namespace BoardServerInterface
{
    public partial class BoardServerService
    {
        public BoardSharedStructures.Element GetElementByIdx(string dbName, int entityIdx, int elementIdx)
        {
            return BoardServerInterface.GetElementByIdx(dbName, entityIdx, elementIdx);
        }

        /// <summary>
        /// A row formatter of an entity saved in a database.
        /// </summary>
        public BoardSharedStructures.RowFormatter EntityRowsFormatLoad(string dbName, int entityIdx, string name)
        {
            return BoardServerInterface.EntityRowsFormatLoad(dbName, entityIdx, name);
        }
    }
}
