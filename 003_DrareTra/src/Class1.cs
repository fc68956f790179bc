namespace DrareTra
{
    /// <summary>
    /// Empty class with no members; nothing in these files refers to it.
    /// </summary>
    public class Class1
    {
    }
}
