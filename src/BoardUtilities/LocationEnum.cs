namespace BoardUtilities
{
    /// <summary>
    /// Where a capsule is kept: a file on this machine, or the Board server.
    /// </summary>
    public enum LocationEnum
    {
        Local,
        Server
    }
}
