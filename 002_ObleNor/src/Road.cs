/*
 * Describes a road inside a section and two small coordinate holders. Road keeps its Index, width,
 * vertical position and selection flag as notifying properties. Width and vertical position are
 * also pushed to the owning section's view through setSectionOCAFProperties, keyed by the
 * section's tag and the road's Index. Because of that, SliceItem and its View must be set before
 * either of those two values changes. CrestCoords holds a plain pair of strings with no
 * notification. XYCoords holds a notifying pair of doubles, S and Z.
 */
using System;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    public class CrestCoords
    {
        public string Axis { get; set; }
        public string Global { get; set; }
    }
    /// <summary>
    /// Setters return early when the value is unchanged, so no notification or view update is sent
    /// for repeated values.
    /// </summary>
    public class Road :  BaseViewModel
    {
        #region Fields
        private int _Index;
        private double _Width;
        private double _Vertical_Position_Z;
        private SectionItem _SliceItem;
        private bool _IsSelected;
        #endregion
        #region Properties
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                if (_Index == value)
                    return;

                _Index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }
        public double Width
        {
            get
            {
                return _Width;
            }
            set
            {
                if (_Width == value)
                    return;

                _Width = value;
                RaisePropertyChanged(nameof(Width));
                // Sends the new width to the view after notifying bindings. The road's Index is
                // passed as a double and the section's tag is converted through long to a native
                // pointer. Both SliceItem and its View must be non-null here.
                SliceItem.View.setSectionOCAFProperties((IntPtr)(long)SliceItem.tag, "RoadWidth", (double)Index, value);
            }
        }

        public double Vertical_Position_Z
        {
            get
            {
                return _Vertical_Position_Z;
            }
            set
            {
                if (_Vertical_Position_Z == value)
                    return;

                _Vertical_Position_Z = value;
                RaisePropertyChanged(nameof(Vertical_Position_Z));
                // Same path as Width, but under the "RoadVertical" key. A value equal to the
                // current one (0 on a fresh Road) returns before this call, so nothing is sent.
                SliceItem.View.setSectionOCAFProperties((IntPtr)(long)SliceItem.tag, "RoadVertical", (double)Index, value);
            }
        }

        public SectionItem SliceItem
        {
            get
            {
                return _SliceItem;
            }
            set
            {
                if (Equals(_SliceItem, value))
                    return;

                _SliceItem = value;
                RaisePropertyChanged(nameof(SliceItem));
            }
        }
        /// <summary>
        /// Goes through the Index setter, so a notification fires only when the index actually
        /// changes.
        /// </summary>
        public void SetIndex(int anIndex)
        {
            Index = anIndex;
        }
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected == value)
                    return;

                _IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));

            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Copy constructor. SliceItem is assigned first because the Width and Vertical_Position_Z
        /// setters below dereference it to reach the view. Copying a zero width or height sends
        /// nothing, since it equals the default.
        /// </summary>
        public Road(Road RoadItem)
        {
            SliceItem = RoadItem.SliceItem;
            Width = RoadItem.Width;
            Vertical_Position_Z = RoadItem.Vertical_Position_Z;
            Index = RoadItem.Index;
            IsSelected = RoadItem.IsSelected;
        }
        /// <summary>
        /// Leaves Index, Width and Vertical_Position_Z at their defaults and sends nothing to the
        /// view.
        /// </summary>
        public Road(SectionItem slice)
        {
            SliceItem = slice;
        }
        #endregion
    }
    public class XYCoords : BaseViewModel
    {
        private double _S;
        private double _Z;

        public double S
        {
            get
            {
                return _S;
            }
            set
            {
                if (_S == value)
                    return;

                _S = value;
                RaisePropertyChanged(nameof(S));
            }
        }

        public double Z
        {
            get
            {
                return _Z;
            }
            set
            {
                if (_Z == value)
                    return;

                _Z = value;
                RaisePropertyChanged(nameof(Z));
            }
        }
        public XYCoords()
        {

        }
    }

}
