/*
 * Backs a numeric input field whose Value falls back to a default when no number has been entered.
 * The field has optional bounds and display flags, and each change is announced through
 * RaisePropertyChanged.
 */
using System;


using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;

using ObleNor.ViewModel.Input;
using ObleNor.ViewModel.Input.Base;

namespace ObleNor.ViewModel.Input
{
	public class NumberEntryViewModel : BaseEntryViewModel
    {
        public double? Value
        {
            get
            {
                // Setting Value to null clears only the entered number, so the default shows
                // again. The setter compares against the entered number, not against the default.
                return _number ?? _default;
            }
            set
            {
                if (object.Equals(_number, value)) return;
                _number = value;
                RaisePropertyChanged("Value");
            }
        }

        public double GetValue() { 

            // Returns 0.0 when neither an entered number nor a default is present.
            if (Value != null) return (double)Value;

                return 0.0;
        }

        public double? Default
        {
            get
            {
                return _default;
            }
            set   
            {

                if (object.Equals(_default, value)) return;
                _default = (double)value;
                // Value is announced as well, because its fallback reading changes with the
                // default.
                RaisePropertyChanged("Value");
                RaisePropertyChanged("Default");
                // Giving a default, a minimum or a maximum turns IsConstricted on. Only a direct
                // assignment to IsConstricted turns it off again.
                IsConstricted = true;

            }
        }

        public double? Max
        {
            get
            {
                return _max;
            }
            set
            {

                if (object.Equals(_max, value)) return;
                _max = (double)value;
                RaisePropertyChanged("Max");
                IsConstricted = true;

            }
        }

        public double? Min
        {
            get
            {
                return _min;
            }
            set
            {

                if (object.Equals(_min, value)) return;
                _min = (double)value;
                RaisePropertyChanged("Min");
                IsConstricted = true;

            }
        }

        private bool _IsConstricted;

        public bool IsConstricted
        {
            get => _IsConstricted;
            set
            {
                if (_IsConstricted == value) return;
                _IsConstricted = value;

                RaisePropertyChanged("IsConstricted");

            }
        }









            
            public bool IsScrollable
            { 
            get => _IsScrollable;
            set
            {
                if (_IsScrollable == value) return;
                _IsScrollable = value;
                RaisePropertyChanged("IsScrollable");
            }
        }



        private double? _max;
        private double? _min;
        private double? _number;
        private double? _default;
        /// <summary>
        /// New entries start scrollable, while IsConstricted starts false.
        /// </summary>
        private bool _IsScrollable = true;

        public NumberEntryViewModel(string label) : base()
        {
            this.Label = label;
        }

        public NumberEntryViewModel() : base() { }

    }


}
