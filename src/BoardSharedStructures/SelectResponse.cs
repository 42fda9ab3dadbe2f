using System;

namespace BoardSharedStructures
{
    [Serializable]
    public class SelectResponse
    {
        public ServerFilters ServerFilters { get; set; }
    }
}
