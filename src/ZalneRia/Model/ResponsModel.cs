/*
 * Plain data classes whose lowercase property names follow the JSON keys. There is a generic
 * status, message and data envelope, and a record whose questions arrive as one string. There is
 * also a question with four options and an int answer.
 */
namespace ZalneRia.Model
{
    public class ResponsModel<T>
    {
        public string status { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }

    public class ResponsModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string questions { get; set; }
        public int level { get; set; }
        public int type { get; set; }
        public int status { get; set; }
    }

    public class Questions
    {
        public string question { get; set; }
        public string option1 { get; set; }
        public string option2 { get; set; }
        public string option3 { get; set; }
        public string option4 { get; set; }
        public int answer { get; set; }
    }
}
