namespace SqlAdapter
{
    /// <summary>
    /// An object of a location, known by its id; two such objects are equal when their ids are.
    /// </summary>
    public class BaseInstanceSpaceObject
    {
        public int Id;

        public override bool Equals(object obj)
        {
            var other = obj as BaseInstanceSpaceObject;
            return other != null && other.GetType() == GetType() && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
