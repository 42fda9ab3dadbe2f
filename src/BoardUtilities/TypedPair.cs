namespace BoardUtilities
{
    /// <summary>
    /// Two values of given types.
    /// </summary>
    public class TypedPair<T1, T2>
    {
        public TypedPair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }
        public T2 Second { get; set; }
    }
}
