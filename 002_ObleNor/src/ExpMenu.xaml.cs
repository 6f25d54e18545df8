/*
 * Tab item that stores a caller-given name and a list of shape items, both assigned after
 * construction.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ObleNor
{
    public class ExpMenuItem : TabItem
    {
        public string Name { get; set; }
        public List<ShapeItem> ShapeItems { get; set; }
        public ExpMenuItem(string aName)
        {
            Name = aName;
        }
        public void SaveProject()
        {
        }
    }
}
