/*
 * Contract for a grid item that has an int id and a visibility flag.
 */
namespace DrareTra.Utilities
{
    public interface IBlockGridItem
    {
        int Id { get; set; }
        bool Visible { get; set; }
    }
}
