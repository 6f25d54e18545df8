using System.IO;

namespace ObleNor.ViewModel
{
    public static class Encoding
    {
        /// <summary>
        /// Reads the byte-order mark of the project's saved file. A file without one, or a project
        /// not saved yet, gives None.
        /// </summary>
        public static EncodingType getEncoding2(Project project)
        {
            if (string.IsNullOrEmpty(project.SaveLocation) || !File.Exists(project.SaveLocation))
                return EncodingType.None;

            byte[] bom = new byte[3];
            using (FileStream stream = File.OpenRead(project.SaveLocation))
            {
                stream.Read(bom, 0, 3);
            }

            if (bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) return EncodingType.UTF8;
            if (bom[0] == 0xFF && bom[1] == 0xFE) return EncodingType.Unicode;
            if (bom[0] == 0xFE && bom[1] == 0xFF) return EncodingType.BigEndianUnicode;
            return EncodingType.None;
        }
    }
}
