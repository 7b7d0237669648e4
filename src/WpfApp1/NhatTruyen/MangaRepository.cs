/*
 * Holds an empty class with only a parameterless constructor.
 */
namespace WpfApp1.NhatTruyen
{
    public class MangaRepository
    {
        public MangaRepository()
        {

        }
    }
}
