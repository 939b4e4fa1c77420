using System.IO;

namespace VallezaFramework
{
    /// <summary>
    /// Reads and writes the program's text files in a folder.
    /// </summary>
    public static class FileOperationComponent
    {
        public static string GetTextToLoad(string path, string fileName)
        {
            return File.ReadAllText(Path.Combine(path, fileName));
        }

        public static void SaveTextToLoad(string path, string fileName, string text)
        {
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, fileName), text);
        }
    }
}
