/*
 * Lazily collects pack URIs for the library's built-in tile icons. It scans the assembly's ".g"
 * resource set for keys under "defaulttileicons" that end in blue.png or white.png. Every public
 * method calls InitTileIcons before reading the lists, and it fills them once under double-checked
 * locking. GetResourceImageCachePath shares the same lock and copies a resource into a file, which
 * AddDefaultImagesToCapsule uses to add missing icons to a capsule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using BoardCapsuleManager;
using BoardSharedStructures;

namespace BoardClientLibrary
{
    public static class TileIconUtils
    {
        static readonly object tileIconsLock = new object();

        /// <summary>
        /// This field is read outside the lock as the ready flag. Being volatile, its assignment
        /// after both lists are filled is seen by other threads no earlier than the list contents.
        /// </summary>
        static volatile List<string> _blueTileIcons;
        static List<string> _whiteTileIcons;

        static void InitTileIcons()
        {
            if (_blueTileIcons != null)
                return;
         
            lock (tileIconsLock)
            {
                if (_blueTileIcons != null)
                    return;

                string resourceName = Assembly.GetAssembly(typeof(TileIconUtils)).GetName().Name + ".g";
                ResourceManager rm = new ResourceManager(resourceName, Assembly.GetAssembly(typeof(TileIconUtils)));
        
        
                // With tryParents set to true, resources from parent cultures are also found when
                // the current culture has none of its own.
                ResourceSet resourceSet = rm.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true);

                // the blue list tells the other threads that both lists are ready: it is published once they are filled
                var blueTileIcons = new List<string>();
                _whiteTileIcons = new List<string>();
                foreach (System.Collections.DictionaryEntry resource in resourceSet)
                {
                    string resourceKey = (string)resource.Key;
                    if (resourceKey.Contains("defaulttileicons"))
                    {
                        if (resourceKey.EndsWith("blue.png"))
                        {
                            blueTileIcons.Add("pack://application:,,," + "/BoardClientLibrary;component/" + resourceKey);
                        }
                        if (resourceKey.EndsWith("white.png"))
                        {
                            _whiteTileIcons.Add("pack://application:,,," + "/BoardClientLibrary;component/" + resourceKey);
                        }
                    }

                }

                _blueTileIcons = blueTileIcons;
                rm.ReleaseAllResources();
            }
        }

        public static void AddDefaultImagesToCapsule(Capsule cps)
        {
            InitTileIcons();
            
            foreach (string ico in _whiteTileIcons.Concat(_blueTileIcons))
            {
                string tileName = Path.GetFileName(ico);
                // An icon is added only if no media entry in the capsule has the same file name.
                // The temporary copy is deleted after it is added.
                if (cps.MediaMetaData.Values.OfType<MediaMetaData>().All(m => m.FileName != tileName))
                {
                    string tilePath = GetResourceImageCachePath(Path.GetTempPath(), ico);
                    CapsuleManager.AddMedia(cps, tilePath);
                    File.Delete(tilePath);
                }
            }
            
            // Shown on every call, even when every icon was already present.
            ServiceLocator.MessageBoxService.Show("The images have been added to the capsule.");
        }

        public static string GetRandomIcon(Guid screenID)
        {
            InitTileIcons();
            
            // The seed comes from the screen id's hash, so the same id picks the same white icon
            // from the same list.
            var rnd = new Random(screenID.GetHashCode());
            return _whiteTileIcons[rnd.Next(_whiteTileIcons.Count)];
        }
        public static string GetResourceImageCachePath(string cachePath, string resourcePath)
        {
            // The cached file is named only by the resource's file name, so two resources with the
            // same file name share one cached file.
            var cachedPath = Path.Combine(cachePath, Path.GetFileName(resourcePath));

            if (File.Exists(cachedPath))
                return cachedPath;

            lock (tileIconsLock)
            {

                // Checked again inside the lock, because another thread may have written the file
                // after the first check.
                if (File.Exists(cachedPath))
                    return cachedPath;

                if (!Directory.Exists(cachePath))
                {
                    Directory.CreateDirectory(cachePath);
                }

                using (Stream stream = Application.GetResourceStream(new Uri(resourcePath)).Stream)
                using (var fileStream = File.Create(cachedPath))
                {
                    stream.CopyTo(fileStream);
                }
            }

            return cachedPath;
        }

        public static bool ImageExists(string resourcePath)
        {
            InitTileIcons();

            // Matches the full pack URI exactly, not just the file name.
            return _whiteTileIcons.Concat(_blueTileIcons).Any(x => x == resourcePath);
        }
    }
}
