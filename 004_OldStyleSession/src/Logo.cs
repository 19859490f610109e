using System;

namespace OldStyleSession
{
    /// <summary>
    /// Session state kept out of process must serialize its items, so instances need this attribute
    /// to be stored there.
    /// </summary>
    [Serializable]
    public class Logo
    {
        // the file's text content
        public string FileContent { get; set; }

        // the logo's name, like Car
        public string Name { get; set; }

        // when the logo was created
        public DateTime CreationTime { get; set; }
    }
}
