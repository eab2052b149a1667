namespace EvbeZa.Common.Files
{
    /// <summary>
    /// A file type offered by a file dialog: a translation key for its description and its
    /// extensions with their leading dot.
    /// </summary>
    public class FileFilter
    {
        public FileFilter(string description, string[] extensions)
        {
            this.Description = description;
            this.Extensions = extensions;
        }

        public string Description { get; private set; }

        public string[] Extensions { get; private set; }
    }
}
