/*
 * Empty base class with a parameterless constructor and no state.
 */
namespace WpfApp1.NhatTruyen
{
    public class BaseRepository
    {
        public BaseRepository()
        {
        }
    }
}
