/*
 * Holds a set of string options, each flagged selected or not, and answers which option is
 * selected. The queries scan the dictionary in its enumeration order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleNor
{
    public class SelectionEntryViewModel
    {
        private Dictionary<string, bool> list
        {
            get;
            set;
        }
        /// <summary>
        /// Starts empty; the length only presizes the dictionary's capacity.
        /// </summary>
        public SelectionEntryViewModel(int length)
        {
            list = new Dictionary<string, bool>(length);
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, so the caller's later edits show up in every
        /// query.
        /// </summary>
        public SelectionEntryViewModel(Dictionary<string, bool> dict)
        {
            list = dict;
        }

        public bool IsReadOnly { get; set; }

        public SelectionEntryViewModel()
        {
        }

        /// <summary>
        /// Returns the key of the first true entry met while enumerating, or null when no entry is
        /// true.
        /// </summary>
        public string getSelceted()
        {
            foreach (var checkedDict in list)
            {
                if (checkedDict.Value == true) { return checkedDict.Key; }
            }
            return null;
        }

        public bool isSelected(string value)
        {
            // An option not present in the dictionary throws KeyNotFoundException.
            return list[value];
        }


        public bool HasSelection()
        {
            foreach (var checkedDict in list)
            {
                if (checkedDict.Value == true) { return true; }
            }
            return false;
        }

    }

}
