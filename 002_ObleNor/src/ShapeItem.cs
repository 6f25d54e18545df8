/*
 * Tree item for one 3D model shape. It mirrors its check state into the viewer and reads selection
 * back from it, addressing the model through a handle made by casting tag to IntPtr. After every
 * check change it recomputes the "3D Models" header in the project, whose own setter can push
 * state back down to the shapes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ObleNor.GeoParameters;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    public class ShapeItem : OCCTItem
    {
        /// <summary>
        /// The id becomes tag, which is cast to an IntPtr handle for every viewer call below; hCode
        /// is kept as HashCode.
        /// </summary>
        public ShapeItem(Project project, string name, OCCTProxy proxy, double id, double hCode)
        {
            Header = name;
            View = proxy;
            Properties = new GeoProperties(this);
            Project = project;
            tag = id; ;
            ObjectType = ObjectType.Rock;
            HashCode = hCode;
            IsSelectorVisible = false;
        }

        public ShapeItem(Project project, string name)
        {
            Header = name;
            Properties = new GeoProperties(this);
            ObjectType = ObjectType.Rock;
            IsSelectorVisible = false;
        }

        public ShapeItem()
        {
        }

        private bool? _isChecked = true;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                // SetIsChecked repeats this equality test and then does the viewer and header work
                // before the change is announced.
                SetIsChecked(value, true, true);
                RaisePropertyChanged("IsChecked");
            }
        }

        bool _IsSelectorVisible;
        public bool IsSelectorVisible
        {
            get { return _IsSelectorVisible; }
            set
            {
                if (_IsSelectorVisible == value) return;
                _IsSelectorVisible = value;
                RaisePropertyChanged("IsSelectorVisible");
            }
        }

        /// <summary>
        /// The two update flags are not read; each accepted change toggles the model in the viewer
        /// and then recomputes the header from all project shapes.
        /// </summary>
        public void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked) return;
            _isChecked = value;
            var x = (IntPtr)tag;
            var v = View;
            if (!(bool)_isChecked)
            {
                v.Uncheck_3D_Model(x);
            }
            else
            {
                v.Check_3D_Model(x);
            }

            bool blnAllIsCheckedChecked = true; //enable/Display 3D_Model collection header 
            bool blnOnedAtleastItemIsEnabled = false;
            foreach (ShapeItem item in Project.Shapes)
            {
                // A null shape state counts toward neither flag; for shapes true, true and false,
                // the header gets null and its selector stays enabled.
                if (item.IsChecked == false)
                {
                    blnAllIsCheckedChecked = false;
                    continue;
                }
                else if (item.IsChecked == true)
                {
                    blnOnedAtleastItemIsEnabled = true;
                }
            }

            foreach (TypeSeporatorItem item in Project.Items)
            {
                if (item.Header == "3D Models")
                {
                    if (blnAllIsCheckedChecked)
                    {
                        // The header setter pushes true to each shape, and shapes that are already
                        // true return early in their own setter, so the update does not loop.
                        item.IsChecked = true;
                    }
                    else if (item.IsChecked != false)
                    {
                        // Assigning null to the header makes its SetIsChecked store false and
                        // disable its selector; the lines below then set IsSelectorEnabled again.
                        item.IsChecked = null;
                    }

                    if (blnOnedAtleastItemIsEnabled == true)
                    {
                        item.IsSelectorEnabled = true;
                    }
                    else
                    {
                        item.IsSelectorEnabled = false;
                    }
                    // Passes -1, the same argument the header passes to the viewer when its
                    // selector is not active.
                    item.Project.myOCCViewer.SelectionChanged(-1);
                }
            }
        }

        public void updateSelection()
        {
            // Writes the backing field rather than the IsSelected property, then announces both
            // IsSelected and IsExpanded.
            _IsSelected = View.IsThisShapeSelected((IntPtr)tag);
            log.Debug(Name + string.Format(" Set {0} Selected: ", tag) + _IsSelected);
            RaisePropertyChanged("IsSelected");
            RaisePropertyChanged("IsExpanded");
        }

        /// <summary>
        /// Leaves hashCode unchanged unless the viewer returns at least one hash for this shape and
        /// also reports it selected; on a 64-bit process, ToInt32 throws OverflowException for a
        /// value outside the int range.
        /// </summary>
        public void getSelectedHashCode(ref int hashCode)
        {
            System.Collections.Generic.List<IntPtr> l = new System.Collections.Generic.List<IntPtr>();
            View.SelectedShapeHashCode((IntPtr)tag, l);
            bool blnIsSelected = View.IsThisShapeSelected((IntPtr)tag);
            if (l.Count > 0)
            {
                if (blnIsSelected)
                {
                    hashCode = ((IntPtr)l.ElementAt(0)).ToInt32();
                }
            }
        }
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", GetType(), Name, tag, IsSelected);
        }



        private GeoProperties _prop;

        public GeoProperties Properties
        {
            get { return _prop; }
            set
            {
                // object.Equals skips the notification when the same instance, or an equal one, is
                // assigned.
                if (object.Equals(_prop, value))
                    return;

                _prop = value;
                RaisePropertyChanged("Properties");
            }
        }

    }
}
