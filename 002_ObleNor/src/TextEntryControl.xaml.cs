using System;
using System.Windows;
using System.Windows.Controls;
using ObleNor.ViewModel.Input.Base;

namespace ObleNor
{
    /// <summary>
    /// Text entry view model that stores a string and raises a change notification only when the
    /// new text differs by ordinal comparison.
    /// </summary>
    public class TextEntryViewModel : BaseEntryViewModel
    {
        private string _text;
        public string Value
        {
            get { return _text; }
            set
            {
                // Ordinal comparison makes case or culture differences count as changes; null to
                // null counts as equal.
                if (String.Equals(_text, value, StringComparison.Ordinal))
                    return;

                _text = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public TextEntryViewModel() : base()
        {
        }
    }
}
