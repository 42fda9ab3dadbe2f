// Stand-in for Actipro's ActiproSoftware.Windows.Controls.Ribbon.Input: RibbonCommand, RibbonCommandUIProvider
// and RibbonCommandUIManager.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ActiproSoftware.Windows.Controls.Ribbon.Input
{
    /// <summary>
    /// What the ribbon shows for a command: label, large and small images, screen tip.
    /// Images given as URIs are loaded when first read.
    /// </summary>
    public class RibbonCommandUIProvider
    {
        private readonly string imageSourceLargeUri;
        private readonly string imageSourceSmallUri;
        private ImageSource imageSourceLarge;
        private ImageSource imageSourceSmall;

        public RibbonCommandUIProvider(string label, string imageSourceLargeUri, string imageSourceSmallUri, string screenTipDescription)
        {
            Label = label;
            this.imageSourceLargeUri = imageSourceLargeUri;
            this.imageSourceSmallUri = imageSourceSmallUri;
            ScreenTipDescription = screenTipDescription;
        }

        internal RibbonCommandUIProvider(string label, ImageSource imageSourceLarge, ImageSource imageSourceSmall, string screenTipDescription)
        {
            Label = label;
            this.imageSourceLarge = imageSourceLarge;
            this.imageSourceSmall = imageSourceSmall;
            ScreenTipDescription = screenTipDescription;
        }

        public string Label { get; private set; }

        public string ScreenTipDescription { get; set; }

        public ImageSource ImageSourceLarge
        {
            get { return imageSourceLarge ?? (imageSourceLarge = LoadImage(imageSourceLargeUri)); }
        }

        public ImageSource ImageSourceSmall
        {
            get { return imageSourceSmall ?? (imageSourceSmall = LoadImage(imageSourceSmallUri)); }
        }

        private static ImageSource LoadImage(string uri)
        {
            return string.IsNullOrEmpty(uri) ? null : new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }
    }

    /// <summary>
    /// A routed command that carries its ribbon label, images and screen tip, and a free Tag.
    /// </summary>
    public class RibbonCommand : RoutedCommand
    {
        private readonly RibbonCommandUIProvider uiProvider;

        public RibbonCommand(string name, Type ownerType)
            : this(name, ownerType, null)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label)
            : this(name, ownerType, label, (string)null, null, null)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, string imageSourceLargeUri, string imageSourceSmallUri)
            : this(name, ownerType, label, imageSourceLargeUri, imageSourceSmallUri, null)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, string imageSourceLargeUri, string imageSourceSmallUri, string screenTipDescription)
            : base(name, ownerType)
        {
            uiProvider = new RibbonCommandUIProvider(label, imageSourceLargeUri, imageSourceSmallUri, screenTipDescription);
        }

        public RibbonCommand(string name, Type ownerType, string label, ImageSource imageSourceLarge, ImageSource imageSourceSmall)
            : this(name, ownerType, label, imageSourceLarge, imageSourceSmall, null)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, ImageSource imageSourceLarge, ImageSource imageSourceSmall, string screenTipDescription)
            : base(name, ownerType)
        {
            uiProvider = new RibbonCommandUIProvider(label, imageSourceLarge, imageSourceSmall, screenTipDescription);
        }

        public string Label
        {
            get { return uiProvider.Label; }
        }

        public ImageSource ImageSourceLarge
        {
            get { return uiProvider.ImageSourceLarge; }
        }

        public ImageSource ImageSourceSmall
        {
            get { return uiProvider.ImageSourceSmall; }
        }

        public string ScreenTipDescription
        {
            get { return uiProvider.ScreenTipDescription; }
            set { uiProvider.ScreenTipDescription = value; }
        }

        /// <summary>
        /// Free data; a handler may leave its result here.
        /// </summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// Keeps the ribbon UI of commands that are not RibbonCommands (the built-in WPF commands).
    /// </summary>
    public static class RibbonCommandUIManager
    {
        private static readonly Dictionary<ICommand, RibbonCommandUIProvider> providers = new Dictionary<ICommand, RibbonCommandUIProvider>();

        /// <summary>
        /// Registers the UI of a command, replacing the one registered before.
        /// </summary>
        public static void Register(ICommand command, RibbonCommandUIProvider provider)
        {
            providers[command] = provider;
        }
    }
}
