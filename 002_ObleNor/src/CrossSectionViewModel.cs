/*
 * Editing state for a cross-section slice: a position in metres, an azimuth in degrees and an axis
 * chosen from XY, XZ and YZ, plus read-only, visibility and slicing flags for the view. The
 * constructor must create Position, Azimuth and Axis before IsReadOnly is first changed, because
 * its setter writes into all three. IsSlicingAvailible is computed from the read-only flag and the
 * axis selection, so the setters for Axis and IsReadOnly raise its change notification themselves.
 */
using ObleNor.ViewModel.Input;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ObleNor
{
    public class CrossSectionViewModel : BaseViewModel
    {
        private NumberEntryViewModel _Position;
        public NumberEntryViewModel Position
        {
            get { return _Position; }

            set
            {
                if (Object.Equals(this._Position, value))
                {
                    return;
                }
                this._Position = value;
                this.RaisePropertyChanged("Position");
            }
        }

        private NumberEntryViewModel _Azimuth;
        public NumberEntryViewModel Azimuth
        {
            get { return _Azimuth; }

            set
            {
                if (Object.Equals(this._Azimuth, value))
                {
                    return;
                }
                this._Azimuth = value;
                this.RaisePropertyChanged("Azimuth");
            }
        }

        private SelectionEntryViewModel _Axis;
        public SelectionEntryViewModel Axis
        {
            get { return _Axis; }

            set
            {
                if (Object.Equals(this._Axis, value))
                {
                    return;
                }
                this._Axis = value;
                // The computed IsSlicingAvailible depends on Axis.HasSelection, so bound views are
                // told to read it again whenever the axis entry is replaced.
                this.RaisePropertyChanged("IsSlicingAvailible");
                this.RaisePropertyChanged("Axis");
            }
        }

        private bool _IsReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                // Only a real change goes further. The new value is copied into all three entries,
                // then IsNotReadOnly and IsSlicingAvailible are notified, since both derive from
                // this flag.
                if (_IsReadOnly != value)
                {
                    _IsReadOnly = value;

                    this.Position.IsReadOnly = value;
                    this.Azimuth.IsReadOnly = value;
                    this.Axis.IsReadOnly = value;

                    this.RaisePropertyChanged("IsReadOnly");
                    this.RaisePropertyChanged("IsNotReadOnly");
                    this.RaisePropertyChanged("IsSlicingAvailible");
                }
            }
        }

        /// <summary>
        /// Always the inverse of IsReadOnly. It has no setter, so its change notification comes
        /// from the IsReadOnly setter.
        /// </summary>
        public bool IsNotReadOnly
        {
            get
            {
                return !_IsReadOnly;
            }
        }

        private Visibility _IsVisable;
        public Visibility IsVisable
        {
            get { return _IsVisable; }

            set
            {
                if (_IsVisable == value)
                {
                    return;
                }
                _IsVisable = value;
                this.RaisePropertyChanged("IsVisable");
            }
        }

        private bool _IsSlicingAvailible = false;

        /// <summary>
        /// The slice button starts available, and this flag is set apart from IsSlicingAvailible.
        /// </summary>
        private bool _IsSliceButtonAvailible = true;

        public CrossSectionViewModel()
        {
            Position = new NumberEntryViewModel("Position");
            Position.Units = "m";

            Azimuth = new NumberEntryViewModel("Azimuth");
            // Azimuth is bounded to 0 through 360 through Max and Min, while Position gets units
            // but no bounds here.
            Azimuth.Max = 360;
            Azimuth.Min = 0;
            Azimuth.Units = "°";

            // The panel starts hidden.
            this.IsVisable = Visibility.Hidden;

            // Each axis option maps to a bool, and XZ is the only one set to true at start.
            this.Axis = new SelectionEntryViewModel(new Dictionary<String, bool>
            {
                {"XY", false },
                {"XZ", true },
                {"YZ", false }
            });
        }


        public bool IsSlicingAvailible
        {
            // The getter recomputes the value through checkforSelction on every read. The setter
            // stores _IsSlicingAvailible and raises a notification when it changes, which makes
            // views read the computed value again.
            get { return checkforSelction(); }
            set
            {
                if (_IsSlicingAvailible == value)
                {
                    return;
                }
                this._IsSlicingAvailible = value;
                this.RaisePropertyChanged("IsSlicingAvailible");
            }
        }

        /// <summary>
        /// Returns true only when the entries are editable and the axis has a selection. For
        /// example, with IsReadOnly false and HasSelection true it returns true; with IsReadOnly
        /// true it returns false whatever the axis holds.
        /// </summary>
        private bool checkforSelction()
        {
            if ((!this._IsReadOnly) && this.Axis.HasSelection())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsSliceButtonAvailible
        {
            get { return _IsSliceButtonAvailible; }
            set
            {
                if (_IsSliceButtonAvailible == value)
                {
                    return;
                }
                this._IsSliceButtonAvailible = value;
                this.RaisePropertyChanged("IsSliceButtonAvailible");
            }
        }
    }
}
