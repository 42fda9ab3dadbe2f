using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An entity by which a master layout pages its slaves.
    /// </summary>
    [Serializable]
    public class LayoutEntityByPage
    {
        public int EntityIdx { get; set; }
        public int CurrentElementIdx { get; set; }
    }
}
