using System.IO;

namespace ObleNor.Tools
{
    public static class MyStrings
    {
        /// <summary>
        /// The file name of an imported shape's path, as shown in the project tree.
        /// </summary>
        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
