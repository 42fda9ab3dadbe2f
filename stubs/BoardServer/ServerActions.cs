// Stand-in for the request and answer of the Board server's RetrieveElements call.
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardServerInterface.ServerActions
{
    public class RetrieveElementsParams
    {
        public RetrieveElementsParams(int entityIdx, ClientFilters clientFilters, int start, int max)
            : this(entityIdx, clientFilters, start, max, null, SearchOption.Contains)
        {
        }

        public RetrieveElementsParams(int entityIdx, ClientFilters clientFilters, int start, int max, string filter, SearchOption searchOption)
        {
            EntityIdx = entityIdx;
            ClientFilters = clientFilters;
            Start = start;
            Max = max;
            Filter = filter;
            SearchOption = searchOption;
        }

        public int EntityIdx { get; private set; }
        public ClientFilters ClientFilters { get; private set; }
        public int Start { get; private set; }

        /// <summary>
        /// The most members answered; 0 for all.
        /// </summary>
        public int Max { get; private set; }

        public string Filter { get; private set; }
        public SearchOption SearchOption { get; private set; }
    }

    public class RetrieveElementsResponse
    {
        public List<Element> Elements { get; set; }
    }
}

namespace BoardServerInterface.ServerActions
{
    /// <summary>
    /// What asks the server for an action: a screen, a user's event or a viewer, and the screen it comes from.
    /// The server stand-in does not tell them apart.
    /// </summary>
    public class ActionSource
    {
        public ActionSource(ContextType contextType, System.Guid screenGuid)
        {
        }
    }

    public enum ContextType
    {
        Screen,
        EventInvokedByUser,
        Viewer
    }
}
