namespace Obroria.RobotCore.Support
{
    /// <summary>
    /// A user guide saved on the phone: its name, the url it came from and the local file.
    /// </summary>
    public class DownloadedUserGuide
    {
        public DownloadedUserGuide()
        {
        }

        public DownloadedUserGuide(string name, string url, string filePath)
        {
            Name = name;
            Url = url;
            FilePath = filePath;
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public string FilePath { get; set; }
    }
}
