namespace RendaNia.Model
{
    /// <summary>
    /// Holds a chapter name and link; both strings start as null.
    /// </summary>
    public class ComicModel
    {
        public string ChapterName { get; set; }
        public string Link { get; set; }
    }
}
