using System;

namespace BoardSharedStructures
{
    [Serializable]
    public class SelectResponse
    {
        public ServerFilters ServerFilters { get; set; }

        /// <summary>
        /// The filters of the request, with the number of active members of each entity.
        /// </summary>
        public ClientFilters ClientFilters { get; set; }
    }
}
