namespace BoardSharedStructures
{
    public enum UserSelectionMode
    {
        Include,
        Sel,
        ID
    }
}
