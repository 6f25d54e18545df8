/*
 * Tree header that groups child items, with its header text choosing the behaviour. "3D Models"
 * pushes its check state to each ShapeItem and "Cross-Sections" to each SectionItem, while "Water
 * Table" and "Boundary Surface" switch viewer layers directly. A second tri-state selector selects
 * the displayed children or layers and then notifies the project's viewer. The header strings must
 * match the ones ShapeItem looks for.
 */
using ObleNor.ViewModel.Application.Explorer;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObleNor
{
    public class TypeSeporatorItem : OCCTItem
    {
        /// <summary>
        /// Only these two headers set selector visibility; any other header leaves it false.
        /// </summary>
        public TypeSeporatorItem(string header, ObservableCollection<OCCTItem> items , ObleNor.Project project)
        {
            Items = items;
            Header = header;
            Project = project;
            ObjectType = ObleNor.ObjectType.TypeSeporator;
            if (header == "3D Models") { IsSelectorVisible = true; }
            else if (header == "Cross-Sections") { IsSelectorVisible = false; };
        }

        public TypeSeporatorItem(string header)
        {
            Header = header;
        }

        public TypeSeporatorItem(string name, Project project, OCCTProxy proxy, double tag, ObjectType objectType)
            : base(name, project, proxy, tag)
        {
            ObjectType = objectType;
        }


        private bool? _isChecked = true;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                SetIsChecked(value, updateChildren: true, updateParent: true);
                RaisePropertyChanged("IsChecked");
            }
        }

        public void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            bool blnAllSectionItemsIsSelectorChecked = false;
            // Requests equal to the current state do nothing, which ends the re-entry that comes
            // from children recomputing this header.
            if (value == _isChecked) return;

            if (value.HasValue)
            {
                if (Header == "3D Models")
                {
                    foreach (OCCTItem item in Items)
                    {
                        ((ShapeItem)item).IsChecked = value;
                    }
                }
                else if (Header == "Water Table")
                {
                    // This tests the old state, so going from unchecked shows the water table and
                    // going from checked hides it.
                    if (!(bool)_isChecked)
                    {
                        View.Check_Watertable();
                    }
                    else
                    {
                        View.Uncheck_Watertable();
                    }
                }
                else if (Header == "Boundary Surface")
                {
                    if (!(bool)_isChecked)
                    {
                        View.Check_BoundarySurface();
                    }
                    else
                    {
                        View.Uncheck_BoundarySurface();
                    }
                }
                else if (Header == "Cross-Sections")
                {
                    foreach (OCCTItem item in Items)
                    {
                        ((SectionItem)item).IsChecked = value;
                    }


                }

                {
                    // Runs for every header after the branch above. When unchecking, the selector
                    // stays enabled only if some child is still checked, judged by the type of the
                    // first item; empty Items skips this.
                    if (value == false)
                    {
                        if (Items.Count > 0)
                        {
                            // For "3D Models" and "Cross-Sections" the loop above has already set
                            // each child false, so the selector ends up disabled.
                            if ((Items.ElementAt(0)).GetType().Equals(typeof(SectionItem)))
                            {
                                foreach (OCCTItem item in Items)
                                {
                                    if (((SectionItem)item).IsChecked == true)
                                    {
                                        blnAllSectionItemsIsSelectorChecked = true;
                                        break;
                                    }
                                }
                            }
                            else if ((Items.ElementAt(0)).GetType().Equals(typeof(ShapeItem)))
                            {
                                foreach (OCCTItem item in Items)
                                {
                                    if (((ShapeItem)item).IsChecked == true)
                                    {
                                        blnAllSectionItemsIsSelectorChecked = true;
                                        break;
                                    }
                                }
                            }

                            if (blnAllSectionItemsIsSelectorChecked)
                            {
                                IsSelectorEnabled = true;
                            }
                            else
                            {
                                IsSelectorEnabled = false;
                            }
                        }
                     }


                    
                    
                    // Stored last, so shapes that recompute this header during the loop still see
                    // the old state and can re-enter with null first.
                    _isChecked = value;

                }
            }
            else
            {
                // A null request is stored as false, with the selector disabled.
                IsSelectorEnabled = false;
                _isChecked = false;
            }
            // If the selector was on, this runs its full deselect path through
            // SetIsSelectorVisible, including the viewer notification.
            IsSelectorChecked = false;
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
        /// Starts enabled; it changes only through the check and selector logic below.
        /// </summary>
        bool _IsSelectorEnabled = true;
        public bool IsSelectorEnabled
        {
            get { return _IsSelectorEnabled; }
            set
            {

                if (_IsSelectorEnabled == value) return;
                _IsSelectorEnabled = value;
                RaisePropertyChanged("IsSelectorEnabled");
            }
        }

        /// <summary>
        /// Backing value is only ever false or a non-null request, so it is never null.
        /// </summary>
        private bool? _IsSelectorChecked = false;
        public bool? IsSelectorChecked
        {
            get { return _IsSelectorChecked; }
            set
            {
                if (_IsSelectorChecked == value) return;
                SetIsSelectorVisible(value);
                RaisePropertyChanged("IsSelectorChecked");

            }
        }

        /// <summary>
        /// Applies a selector change to the displayed children or to a layer, recomputes
        /// IsSelectorEnabled, and tells the viewer whether a selection is active.
        /// </summary>
        public void SetIsSelectorVisible(bool? value)
        {
            bool blnOnedAtleastItemIsEnabled = false;
            if (value == _IsSelectorChecked) return;

            if (value.HasValue)
            {

                if (Header == "3D Models" && IsSelectorEnabled)
                {
                    foreach (ShapeItem item in Items)
                    {
                        //item 'Displayed' & 'Enabled'
                        if (item.IsChecked == true)
                        {

                            // When a shape already holds the target value, it is flipped and set
                            // back so the target is assigned as a change rather than a repeat.
                            if (item.IsSelected == value)
                            {
                                item.IsSelected = !(bool)value;
                                item.IsSelected = (bool)value;
                            }
                            else
                            {
                                item.IsSelected = (bool)value;
                            }


                        }

                    }
                }
                else if (Header == "Water Table" && IsChecked == true)
                {
                    // The old selector value is the negation of the new non-null value, so this
                    // passes the new state; the Boundary Surface branch below does the same.
                    View.SelectWaterTable(!(bool)_IsSelectorChecked);
                }
                else if (Header == "Boundary Surface" && IsChecked == true)
                {
                    View.SelectBoundarySurface(!(bool)_IsSelectorChecked);
                }

                // Enabled state follows whether any child is displayed; an empty Items leaves the
                // selector disabled.
                foreach (ShapeItem item in Items)
                {
                    if (item.IsChecked == true)
                    {
                        blnOnedAtleastItemIsEnabled = true;
                        break;
                    }
                }

                if (blnOnedAtleastItemIsEnabled == true)
                {
                    IsSelectorEnabled = true;
                }
                else
                {
                    IsSelectorEnabled = false;
                }


                _IsSelectorChecked = value;

            }
            else
            {
                _IsSelectorChecked = false;
            }

            // The argument-free call is made only when the selector ends up on and some child is
            // displayed; a null request always leads to -1.
            if ((blnOnedAtleastItemIsEnabled) && (_IsSelectorChecked == true))
            {
                Project.myOCCViewer.SelectionChanged();
            }
            else
            {
                Project.myOCCViewer.SelectionChanged(-1);
            }
        }

    }
}
