using System.Windows;

namespace ObleNor
{
    /// <summary>
    /// Data context of DisplayProjects: the application view model and the element whose height
    /// is split into the four parameter bands.
    /// </summary>
    public class traceParameters : BaseViewModel
    {
        public ApplicationViewModel ViewModel { get; }

        public FrameworkElement TreeViewColumns { get; }
    }

    /// <summary>
    /// Folder of a project, holding metadata by key.
    /// </summary>
    public interface IFolder
    {
        string getFolderDataFromMeta(string key);
    }

    /// <summary>
    /// Text encoding of a project file, as told by its byte-order mark.
    /// </summary>
    public enum EncodingType
    {
        None,
        UTF8,
        Unicode,
        BigEndianUnicode
    }
}
