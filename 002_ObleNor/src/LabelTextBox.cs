using System.Windows.Controls;

namespace ObleNor
{
    /// <summary>
    /// Text box of a labelled entry. The views' Enter-key handlers recognise it by its type name
    /// and end the edit by clearing its focus.
    /// </summary>
    public class LabelTextBox : TextBox
    {
    }
}
