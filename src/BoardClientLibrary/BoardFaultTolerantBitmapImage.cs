/*
 * Provides WPF bitmap sources that, instead of throwing, mark an image invalid when they judge it
 * unavailable. There are three concrete sources: remote URLs or files cached under a hashed name
 * in the temporary media directory, resource paths, and capsule media identified by Guid. Each
 * subclass's key setter runs BeginInit, InitInternalImage, EndInit and then InitWicInfo. A lazily
 * created inner BitmapImage does the decoding, and its native WIC handle is then copied onto this
 * object. Validity comes from the abstract CheckImageValidity and the optional PreloadImage, and
 * loading is skipped in a proxy-service context unless it is forced.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using BoardBaseClasses;
using BoardCapsuleManager;
using BoardUtilities;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

namespace BoardClientLibrary
{
	public abstract class BoardFaultTolerantBitmapImage : BitmapSource
	{
		private bool _IsImageValid = true;

		protected bool m_IsInit;

		[NonSerialized]
		private PropertyChangedEventHandler _propertyChangedHandler;

		protected bool m_forceLoading;
		protected bool m_forceSkipLoading = false;

		private BitmapImage m_internalImage = null;

		public BoardFaultTolerantBitmapImage()
		{
			// Sets BitmapSource's private _useVirtuals flag by reflection; if the field is not
			// found, GetField returns null and SetValue throws.
			FieldInfo fiVirtuals = typeof(BitmapSource).GetField("_useVirtuals", BindingFlags.NonPublic | BindingFlags.Instance);
			fiVirtuals.SetValue(this, true);
		}

		protected bool SkipLoading
		{
			get
			{
				// Example: with m_forceSkipLoading false, a proxy-service context and
				// m_forceLoading false, this yields true. Setting m_forceLoading through a
				// constructor or ForceLoadImage makes it false, while m_forceSkipLoading overrides
				// both.
				if (m_forceSkipLoading || (BoardContext.Current.IsProxyService && !m_forceLoading))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public bool IsImageValid
		{
			get { return _IsImageValid; }
		}

		public void BeginInit()
		{
			if (SkipLoading)
			{
				return;
			}

			// Calls BeginInit on BitmapSource's private _bitmapInit object by reflection, putting
			// the base class into its initializing state before the inner image begins.
			FieldInfo fiBitmapInitCached = typeof(BitmapSource).GetField("_bitmapInit", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo miBeginInitCached = fiBitmapInitCached.FieldType.GetMethod("BeginInit", BindingFlags.Instance | BindingFlags.Public);
			miBeginInitCached.Invoke(fiBitmapInitCached.GetValue(this), null);

			// Signals InitInternalImage that BeginInit/EndInit on the inner image are handled by
			// this pair of methods, so it must not call them itself.
			m_IsInit = true;
			WritePreamble();

			// Begin a new bitmapImage
			InternalImage.BeginInit();
		}


		public void EndInit()
		{
			if (SkipLoading)
			{
				return;
			}

			FieldInfo fiBitmapInitCached = typeof(BitmapSource).GetField("_bitmapInit", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo miEndInitCached = fiBitmapInitCached.FieldType.GetMethod("EndInit", BindingFlags.Instance | BindingFlags.Public);
			miEndInitCached.Invoke(fiBitmapInitCached.GetValue(this), null);

			WritePreamble();

			m_IsInit = false;

			// The inner image is finished only while still valid; once InitInternalImage sets
			// _IsImageValid to false, nothing sets it back.
			if (CheckImageValidity() && _IsImageValid)
			{
				InternalImage.EndInit();
			}
			Freeze();

			// Freeze the new bitmapImage
			InternalImage.Freeze();
		}

		/// <summary>
		/// Created on first access, so BeginInit, LoadImage, InitWicInfo and CreateInstanceCore
		/// share one BitmapImage until Dispose clears it.
		/// </summary>
		public BitmapImage InternalImage
		{
			get
			{
				if (m_internalImage == null)
				{
					m_internalImage = new BitmapImage();
				}
				return m_internalImage;
			}
			protected set { m_internalImage = value; }
		}

		/// <summary>
		/// Temporarily forces loading so that SkipLoading is false even for a proxy service, then
		/// restores the previous flag. Since m_IsInit is normally false here, InitInternalImage
		/// opens and closes the inner image itself.
		/// </summary>
		public void ForceLoadImage()
		{
			bool oldForceLoading = m_forceLoading;
			m_forceLoading = true;
			InitInternalImage();
			m_forceLoading = oldForceLoading;
		}

		protected virtual bool PreloadImage()
		{
			return true;
		}
		protected virtual void InitInternalImage()
		{
			if (SkipLoading)
			{
				return;
			}

			// PreloadImage runs only after CheckImageValidity passes, so a subclass that fetches
			// into a cache never does so for a rejected source.
			if (!CheckImageValidity() || !PreloadImage())
			{
				_IsImageValid = false;
				m_IsInit = false;
				return;
			}

			// Outside BeginInit/EndInit (as in ForceLoadImage) the inner image is opened and
			// closed here; inside them, the outer methods do it.
			if (!m_IsInit)
			{
				// Begin a new bitmapImage
				InternalImage.BeginInit();
			}

			// Fetch image
			LoadImage();

			// Avoid re-download of image every time new WindowObject is initialized.
			InternalImage.CacheOption = BitmapCacheOption.OnLoad;

			if (!m_IsInit)
			{
				InternalImage.EndInit();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized instance accessors lock the instance, so concurrent subscribe and
			// unsubscribe calls cannot lose a combined delegate.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				_propertyChangedHandler = ( PropertyChangedEventHandler ) Delegate.Combine( _propertyChangedHandler, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				_propertyChangedHandler = ( PropertyChangedEventHandler ) Delegate.Remove( _propertyChangedHandler, value );
			}
		}

		protected void NotifyPropertyChanged(string info)
		{
			// Copying to a local keeps a concurrent remove from nulling the field between the
			// check and the call.
			PropertyChangedEventHandler handler = _propertyChangedHandler;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(info));
			}
		}

		/// <summary>
		/// Returns the inner BitmapImage instead of a new instance of this type, so Freezable
		/// copies are made from that BitmapImage.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return InternalImage;
		}

		protected abstract bool CheckImageValidity();

		/// <summary>
		/// Reads the native WIC handle through BitmapSource's non-public WicSourceHandle property
		/// and assigns it to this object, so this bitmap presents what the inner image decoded. Any
		/// reflection failure is swallowed and leaves the handle unchanged.
		/// </summary>
		protected void InitWicInfo(BitmapSource source)
		{
			if (SkipLoading)
			{
				return;
			}

			try
			{
				PropertyInfo pi = typeof(BitmapSource).GetProperty(
					"WicSourceHandle",
					BindingFlags.NonPublic | BindingFlags.Instance);
				MethodInfo sourceGetMethod = pi.GetGetMethod(true);
				MethodInfo sourceSetMethod = pi.GetSetMethod(true);

				// Extract value from freezable
				object handle = sourceGetMethod.Invoke(source, null);

				// Also set the WIC pointer on this freezable.
				sourceSetMethod.Invoke(this, new object[] { handle });
			}
			catch
			{
			}
		}

		/// <summary>
		/// Drops the inner image and all subscribers; a later InternalImage access creates a new,
		/// empty BitmapImage.
		/// </summary>
		public virtual void Dispose()
		{
			m_internalImage = null;
			_propertyChangedHandler = null;
		}

		protected abstract void LoadImage();
	}

	public class BoardRemoteBitmapImage : BoardFaultTolerantBitmapImage
	{
		/// <summary>
		/// The change callback fires on each new ImagePath value, including the constructor's, and
		/// runs the full load sequence; assigning the current value again does not fire it.
		/// </summary>
		public static readonly DependencyProperty ImagePathProperty =
			DependencyProperty.Register("ImagePath", typeof(string), typeof(BoardRemoteBitmapImage),
				new FrameworkPropertyMetadata(string.Empty, ImagePathPropertyChanged));


		public BoardRemoteBitmapImage()
		{
		}

		public BoardRemoteBitmapImage(string imagePath)
		{
			ImagePath = imagePath;
		}

		public BoardRemoteBitmapImage(string imagePath, bool forceLoading)
		{
			// Set before ImagePath because that assignment loads immediately and reads
			// SkipLoading.
			m_forceLoading = forceLoading;
			ImagePath = imagePath;
		}

		public string ImagePath
		{
			get { return (string)GetValue(ImagePathProperty); }
			set { SetValue(ImagePathProperty, value); }
		}

		private static void ImagePathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BoardRemoteBitmapImage boardBitmap = (BoardRemoteBitmapImage)d;
			boardBitmap.ImagePathPropertyChangedHook(e);
		}

		private void ImagePathPropertyChangedHook(DependencyPropertyChangedEventArgs e)
		{
			BeginInit();
			InitInternalImage();
			EndInit();

			InitWicInfo(InternalImage);
		}

		protected override void LoadImage()
		{
			if (SkipLoading)
			{
				return;
			}

			try
			{
				// Naming the cache file by a hash of the path maps the same URL to the same file,
				// so it is downloaded only when that file is missing. Download or URI failures are
				// swallowed and leave UriSource unset.
				string hashedFilename = BoardClientUtils.GenerateHash(ImagePath);
				if (!File.Exists(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + hashedFilename))
				{
					using (var webClient = new WebClient())
					{
						webClient.DownloadFile(ImagePath, BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + hashedFilename);
					}
				}
				var imageFilename = BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + hashedFilename;
				InternalImage.UriSource = new Uri(imageFilename);
			}
			catch
			{
			}
		}

		protected override bool CheckImageValidity()
		{
			if (SkipLoading)
			{
				return true;
			}

			// Test if link is valid
			BoardUtilities.URIValidator.KindOfUri kindOfUri = BoardUtilities.URIValidator.WhatKindOfUri(ImagePath);
			// Kinds other than Invalid, Hyperlink and File pass without a further probe.
			bool rc = (kindOfUri != BoardUtilities.URIValidator.KindOfUri.Invalid);

			// Test if image is complete
			if (rc)
			{
				try
				{
					if (kindOfUri == BoardUtilities.URIValidator.KindOfUri.Hyperlink)
					{
						HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ImagePath);
						// A HEAD request checks that the link responds without downloading the
						// body; an error status makes GetResponse throw, and the image is marked
						// invalid.
						request.Method = "HEAD";
						using (var wResponse = request.GetResponse())
						{
						}
					}
					else if (kindOfUri == BoardUtilities.URIValidator.KindOfUri.File)
					{
						// Decoding with System.Drawing confirms the file is a readable image; the
						// image is disposed immediately.
						using (Image.FromFile(ImagePath, true))
						{
						}
					}
				}
				catch (Exception)
				{
					rc = false;
				}
			}

			return rc;
		}
	}

	public class BoardResourceImage : BoardFaultTolerantBitmapImage
	{
		private string _resourcePath;

		public BoardResourceImage()
		{

		}

		public BoardResourceImage(string resourcePath)
		{
			ResourcePath = resourcePath;
		}

		public string ResourcePath
		{
			get { return _resourcePath; }
			set
			{
				_resourcePath = value;
				// A null path skips loading but still raises the change notification.
				if (value != null)
				{
					this.BeginInit();
					InitInternalImage();
					this.EndInit();

					InitWicInfo(InternalImage);
				}

				NotifyPropertyChanged("ResourcePath");
			}
		}

		protected override bool CheckImageValidity()
		{
			return TileIconUtils.ImageExists(ResourcePath);
		}

		protected override void LoadImage()
		{
			InternalImage.UriSource = new Uri(ResourcePath);
		}
	}

	public class BoardBitmapImage : BoardFaultTolerantBitmapImage
	{
		private Guid _imageID;
		private readonly bool _forceCache;

		public Guid ImageID
		{
			get { return _imageID; }
			set
			{
				_imageID = value;
				this.BeginInit();
				InitInternalImage();
				this.EndInit();

				InitWicInfo(InternalImage);

				NotifyPropertyChanged("ImageID");
			}
		}

		public BoardBitmapImage()
		{
		}

		public BoardBitmapImage(Guid imgID)
		{
			ImageID = imgID;
			_forceCache = false;
		}

		public BoardBitmapImage(Guid imgID, bool ForceCache)
		{
			// Assigned before ImageID because that setter loads at once and LoadImage reads
			// _forceCache.
			_forceCache = ForceCache;
			ImageID = imgID;
		}

		public BoardBitmapImage(Guid imgID, bool ForceCache, bool foceLoading)
		{
			// Set before ImageID so that SkipLoading already sees the forced value during the
			// load.
			m_forceLoading = foceLoading;
			_forceCache = ForceCache;
			ImageID = imgID;
		}

		/// <summary>
		/// Passes when no capsule is current, but PreloadImage then fails in LoadImageToCache, so
		/// the image still ends up invalid. With a capsule, the Guid must be present in its media
		/// metadata.
		/// </summary>
		protected override bool CheckImageValidity()
		{
			if (SkipLoading)
			{
				return true;
			}

			// The image is not valid if it is not referred to in metadata
			return BoardContext.Current.CurrentCapsule == null || BoardContext.Current.CurrentCapsule.MediaMetaData.ContainsKey(_imageID);
		}

		protected override bool PreloadImage()
		{
			if (SkipLoading)
			{
				return true;
			}

			return LoadImageToCache(_imageID);
		}

		protected override void LoadImage()
		{
			if (SkipLoading)
			{
				return;
			}

			if (_forceCache)
			{
				// Makes WPF read the file again instead of reusing a cached decode for the same
				// URI.
				InternalImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
			}

			InternalImage.UriSource = new Uri(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + _imageID);
		}

		public static bool IsFileInTmpFolderUpToDate(string folderPath, Guid guid)
		{
			// Up to date means the cached file's modification time is equal to or later than the
			// metadata LastModified for that Guid; the indexer throws if the Guid is absent.
			var lastModifiedDate = ImageFileInfo.GetLastModified(folderPath + guid);
			var imageLastSaveDate =
				BoardContext.Current.CurrentCapsule.MediaMetaData[guid].LastModified;
			return DateTime.Compare(lastModifiedDate, imageLastSaveDate) >= 0;
		}

		public static string GetImageCachePath(Guid imageGuid)
		{
			return BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + imageGuid;
		}

		/// <summary>
		/// Returns true when the cached file exists and is current, or after a successful fetch.
		/// Returns false when no capsule is current, the Guid is not in its metadata, or the fetch
		/// throws.
		/// </summary>
		public static bool LoadImageToCache(Guid imageGuid)
		{
			// Fail if current capsule not set.
			if (BoardContext.Current.CurrentCapsule == null)
			{
				return false;
			}
			// Fail if image is not in capsule.
			if (!BoardContext.Current.CurrentCapsule.MediaMetaData.ContainsKey(imageGuid))
			{
				return false;
			}

			bool rc = false;
			if (File.Exists(GetImageCachePath(imageGuid)))
			{
				rc = IsFileInTmpFolderUpToDate(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY, imageGuid);
			}

			if (!rc)
			{
				try
				{
					CapsuleManager.GetMedia(BoardContext.Current.CurrentCapsule, imageGuid);
					// Stamping the file with the metadata time makes the next up-to-date check
					// compare equal (Compare returns 0), so the media is not fetched again until
					// its metadata time moves later.
					ImageFileInfo.SetLastWriteTime(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + imageGuid, BoardContext.Current.CurrentCapsule.MediaMetaData[imageGuid].LastModified);
				}
				catch (Exception)
				{
					return false;
				}
			}

			return true;
		}
	}

}
