namespace BoardSharedStructures
{
    /// <summary>
    /// The kind of a screen: a standard screen, a template (mask) that screens are drawn on, a print page or a user's own screen.
    /// </summary>
    public enum ScreenType
    {
        Standard,
        Template,
        Print,
        Personal,

        /// <summary>
        /// The names the print managers use for Print and Personal (the user's blackboard).
        /// </summary>
        printManagement = Print,
        blackboard = Personal
    }
}
