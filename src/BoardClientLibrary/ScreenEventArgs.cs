using System;

namespace BoardClientLibrary
{
    /// <summary>
    /// Names a screen to refresh, and the control and database whose change asks for it.
    /// </summary>
    public class ScreenEventArgs : EventArgs
    {
        public ScreenEventArgs(Guid screen, Guid control, string database)
        {
            Screen = screen;
            Control = control;
            Database = database;
        }

        public Guid Screen { get; private set; }
        public Guid Control { get; private set; }
        public string Database { get; private set; }
    }
}
