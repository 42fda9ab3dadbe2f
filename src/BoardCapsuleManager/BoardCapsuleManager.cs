using System.IO;

namespace BoardCapsuleManager
{
    public static class BoardCapsuleManager
    {
        /// <summary>
        /// The folder where the media of the capsules and the BLOBs of the cubes are cached, ending with a separator.
        /// </summary>
        public static readonly string TMP_MEDIA_DIRECTORY = Path.Combine(Path.GetTempPath(), "Board", "Media") + Path.DirectorySeparatorChar;
    }
}
