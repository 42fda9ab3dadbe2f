namespace BoardSharedStructures
{
    /// <summary>
    /// The member a tuner of a data-entry area is set to.
    /// </summary>
    public class TunerElement
    {
        public TunerElement(string dataBaseName, Entity entity, int element)
        {
            DataBaseName = dataBaseName;
            Entity = entity;
            Element = element;
        }

        public string DataBaseName { get; private set; }
        public Entity Entity { get; private set; }
        public int Element { get; private set; }
    }
}
