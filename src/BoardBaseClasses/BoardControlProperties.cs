namespace BoardBaseClasses
{
    /// <summary>
    /// The settings of a screen control that are saved with the screen.
    /// </summary>
    public class BoardControlProperties : BoardBindableClass
    {
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// The note of the control, a XAML Section; printed with it when asked.
        /// </summary>
        public string Annotation { get; set; }
    }
}
