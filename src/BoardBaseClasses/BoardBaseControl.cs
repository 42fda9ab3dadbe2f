using System;

namespace BoardBaseClasses
{
    /// <summary>
    /// The base of the controls of a screen.
    /// </summary>
    public class BoardBaseControl : BoardBindableUserControl, IDisposable
    {
        private BoardControlProperties _configurationProperties;

        public Guid ID { get; set; }

        /// <summary>
        /// The settings of the control; its CornerRadius and *FontSize properties are scaled with the screen.
        /// </summary>
        public BoardControlProperties ConfigurationProperties
        {
            get { return _configurationProperties ?? (_configurationProperties = new BoardControlProperties()); }
            set { _configurationProperties = value; }
        }

        /// <summary>
        /// Scales what the control draws inside itself; the size and the fonts are scaled by the caller.
        /// </summary>
        public virtual void AdjustInternalRatio(double ratioX, double ratioY)
        {
        }

        /// <summary>
        /// Releases what the control holds; the base control holds nothing.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
