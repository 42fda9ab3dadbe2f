/*
 * Shows a button as nothing but an image chosen by its state. The constructor replaces the
 * template with a bare ContentPresenter that holds one Image. Each image setter, and each change
 * of IsMouseOver, IsPressed or IsEnabled, calls UpdateImage, which loads the URI for the current
 * state into that Image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BoardUtilities
{
    /// <summary>
    /// A button drawn only as an image, with one image per state (normal, mouse over, pressed, disabled) given as pack URIs.
    /// </summary>
    public class TransparentImageButton : Button
    {
        private readonly Image _image = new Image { Stretch = Stretch.None };
        private string _imageNormal;
        private string _imageOver;
        private string _imageDown;
        private string _imageDisabled;

        public TransparentImageButton()
        {
            // A template of only a ContentPresenter drops the standard button chrome, so only the
            // image in Content is drawn.
            ControlTemplate template = new ControlTemplate(typeof(Button));
            template.VisualTree = new FrameworkElementFactory(typeof(ContentPresenter));
            Template = template;
            Content = _image;
            Cursor = Cursors.Hand;
        }

        public string ImageNormal
        {
            get { return _imageNormal; }
            // Each setter reloads at once, so the image matches before any state change.
            set { _imageNormal = value; UpdateImage(); }
        }

        public string ImageOver
        {
            get { return _imageOver; }
            set { _imageOver = value; UpdateImage(); }
        }

        public string ImageDown
        {
            get { return _imageDown; }
            set { _imageDown = value; UpdateImage(); }
        }

        public string ImageDisabled
        {
            get { return _imageDisabled; }
            set { _imageDisabled = value; UpdateImage(); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsMouseOverProperty || e.Property == IsPressedProperty || e.Property == IsEnabledProperty)
                UpdateImage();
        }

        // the image of the current state; the normal image when the state has none
        private void UpdateImage()
        {
            // Disabled wins over pressed, pressed over mouse over: a pressed, hovered button shows
            // ImageDown.
            string uri = !IsEnabled ? _imageDisabled : IsPressed ? _imageDown : IsMouseOver ? _imageOver : _imageNormal;
            if (string.IsNullOrEmpty(uri))
                uri = _imageNormal;
            // With no normal image either, the source is cleared; relative URIs are accepted as
            // well as absolute ones.
            _image.Source = string.IsNullOrEmpty(uri) ? null : new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }
    }
}
