/*
 * Holds the label, tip, units and read-only flag of an input entry and reports their changes
 * through INotifyPropertyChanged. Each setter returns early when the new value equals the stored
 * one, so the event fires only on a real change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObleNor.ViewModel.Input.Base {
    public class BaseEntryViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Label {
            get => _label;
            set {
                // Ordinal comparison treats two nulls as equal, so assigning null again raises
                // nothing, while changing "a" to "A" counts as a change.
                if ( string.Equals( _label, value, StringComparison.Ordinal ) )
                    return;

                _label = value;
                RaisePropertyChanged( nameof( Label ) );
            }
        }

        public string Tip {
            get => _tip;
            set {
                if ( string.Equals( _tip, value, StringComparison.Ordinal ) ) 
                    return;

                _tip = value;
                RaisePropertyChanged( nameof( Tip ) );
            }
        }

        public string Units {
            get => _units;
            set {
                if ( string.Equals( _units, value, StringComparison.Ordinal ) ) 
                    return;

                _units = value;
                RaisePropertyChanged( nameof( Units ) );
            }
        }

        /// <summary>
        /// Computed from the field on every read, so it has no storage of its own.
        /// </summary>
        public bool IsNotReadOnly => !_IsReadOnly;
        public bool IsReadOnly {
            get => _IsReadOnly;
            set {
                if ( _IsReadOnly == value ) return;
                _IsReadOnly = value;
                RaisePropertyChanged( nameof( IsReadOnly ) );
            }
        }

        protected void RaisePropertyChanged( string propertyName ) {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        private string _label;
        private string _tip;
        private string _units;
        private bool _IsReadOnly;
    }
}
