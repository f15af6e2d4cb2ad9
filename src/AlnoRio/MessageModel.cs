/*
 * Holds one server message as JSON fields, plus a local IsRead flag set from the seen-ids file.
 */
using System;

namespace AlnoRio
{
    public class MessageModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public string image { get; set; }
        public string date { get; set; }
        public string time_ago { get; set; }
        public bool IsRead { get; set; }
        public bool is_read { get; set; } // for backend format

        public string FullImage
        {
            get
            {
                // Backslashes become slashes before the base is added, so "img\a.png" yields the
                // base plus "img/a.png"; a missing image gives null.
                return !string.IsNullOrEmpty(image) ? BaseUrl + image.Replace("\\", "/") : null;
            }
        }

        private static string BaseUrl => "https://alnorio.example/api/admin/";
    }
}
