using System;
using System.Collections.Generic;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// A node of a capsule's site map or sliding menu: a screen and the screens under it. The root has no screen.
    /// </summary>
    [Serializable]
    public class ScreenMenuNode
    {
        private readonly List<ScreenMenuNode> _children = new List<ScreenMenuNode>();
        [NonSerialized]
        private GenericSerializableHashtable<Guid, string> _screenNames;

        public Guid ScreenGuid { get; set; }

        /// <summary>
        /// The name of the screen, as shown in the menu.
        /// </summary>
        public string Name { get; set; }

        public List<ScreenMenuNode> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Gives the node the capsule's screen names, where UpdateNameRecursively reads them.
        /// </summary>
        internal ScreenMenuNode WithNames(GenericSerializableHashtable<Guid, string> screenNames)
        {
            _screenNames = screenNames;
            return this;
        }

        /// <summary>
        /// Removes the nodes of a screen, with the nodes under them.
        /// </summary>
        public void DeleteScreenRecursively(Guid screenGuid)
        {
            _children.RemoveAll(c => c.ScreenGuid == screenGuid);
            _children.ForEach(c => c.DeleteScreenRecursively(screenGuid));
        }

        /// <summary>
        /// Gives the nodes of a screen its name in the capsule.
        /// </summary>
        public void UpdateNameRecursively(Guid screenGuid)
        {
            foreach (var child in _children)
            {
                if (child.ScreenGuid == screenGuid)
                {
                    child.Name = _screenNames[screenGuid];
                }
                child.WithNames(_screenNames).UpdateNameRecursively(screenGuid);
            }
        }
    }

    /// <summary>
    /// The tiles of the screens in the mobile client: a configuration per screen Guid.
    /// </summary>
    [Serializable]
    public class ScreenTilesConfiguration
    {
        private readonly GenericSerializableHashtable<Guid, object> _configurations = new GenericSerializableHashtable<Guid, object>();

        public GenericSerializableHashtable<Guid, object> Configurations
        {
            get { return _configurations; }
        }
    }
}
