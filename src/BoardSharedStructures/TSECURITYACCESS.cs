using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The access a security profile gives to a server folder.
    /// </summary>
    [Flags]
    public enum TSECURITYACCESS
    {
        READ = 1,
        WRITE = 2
    }
}
