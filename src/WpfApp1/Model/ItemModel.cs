namespace WpfApp1.Model
{
    /// <summary>
    /// One entry of a list read from a site: a news item or a comic chapter.
    /// </summary>
    public class ItemModel
    {
        public string title { get; set; }
        public string link { get; set; }
    }
}
