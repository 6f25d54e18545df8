/*
 * One water-table point on a section slice as a bindable object: each setter returns early when
 * the value is unchanged and otherwise raises a change notification with the property's name. It
 * carries global coordinates, local coordinates relative to the slice's toe point, ordering
 * numbers and state flags. The parameterless constructor makes an empty placeholder that the
 * collection class returns instead of null.
 */
using System;

namespace ObleNor
{
    public class WaterDrawerPoint : BaseViewModel
    {
        /// <summary>
        /// Defaults to 1 and is handed to the view when a point is hidden; nothing in this class
        /// derives it from the point's data.
        /// </summary>
        private int _hashCode = 1;
        public int HashCode
        {
            get { return _hashCode; }
            set
            {
                if (_hashCode == value)
                    return;
                _hashCode = value;
                RaisePropertyChanged("HashCode");
            }
        }

        /// <summary>
        /// Counts down along the ordered confirmed list and reaches 0 at its last point, while
        /// Index counts up from 1; GetIndex returns this value, not Index.
        /// </summary>
        private int _benchLineIndex;
        public int BenchLineIndex
        {
            get { return _benchLineIndex; }
            set
            {
                if (_benchLineIndex == value)
                    return;
                _benchLineIndex = value;
                RaisePropertyChanged("BenchLineIndex");
            }
        }

        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index == value)
                    return;
                _index = value;
                RaisePropertyChanged("Index");

            }
        }

        private double _x;
        public double X
        {
            get { return _x; }
            set
            {
                // Uses exact == comparison, so any different value notifies, and because NaN never
                // equals itself, assigning NaN raises the notification every time.
                if (_x == value)
                    return;
                _x = value;
                RaisePropertyChanged("X");
            }
        }

        private double _y;
        public double Y
        {
            get { return _y; }
            set
            {
                if (_y == value)
                    return;
                _y = value;
                RaisePropertyChanged("Y");
            }
        }

        private double _z;
        public double Z
        {
            get { return _z; }
            set
            {
                if (_z == value)
                    return;
                _z = value;
                RaisePropertyChanged("Z");
            }
        }

        /// <summary>
        /// Local X and Z hold offsets from the slice's toe point after XZ alignment, and they are
        /// the keys used to order confirmed points.
        /// </summary>
        private double _x_local;
        public double X_local
        {
            get { return _x_local; }
            set
            {
                if (_x_local == value)
                    return;
                _x_local = value;
                RaisePropertyChanged("X_local");
            }
        }

        private double _y_local;
        public double Y_local
        {
            get { return _y_local; }
            set
            {
                if (_y_local == value)
                    return;
                _y_local = value;
                RaisePropertyChanged("Y_local");
            }
        }

        private double _z_local;
        public double Z_local
        {
            get { return _z_local; }
            set
            {
                if (_z_local == value)
                    return;
                _z_local = value;
                RaisePropertyChanged("Z_local");
            }
        }

        private bool _isOnBoundary;
        public bool IsOnBoundary
        {
            get { return _isOnBoundary; }
            set
            {
                if (_isOnBoundary == value)
                    return;
                _isOnBoundary = value;
                RaisePropertyChanged("IsOnBoundary");
            }
        }

        /// <summary>
        /// True only for placeholders from the parameterless constructor; the full constructor sets
        /// it to false.
        /// </summary>
        private bool _isEmpty;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                if (_isEmpty == value)
                    return;
                _isEmpty = value;
                RaisePropertyChanged("IsEmpty");
            }
        }

        private bool _isSetByUser;
        public bool IsSetByUser
        {
            get { return _isSetByUser; }
            set
            {
                if (_isSetByUser == value)
                    return;
                _isSetByUser = value;
                RaisePropertyChanged("IsSetByUser");
            }
        }

        /// <summary>
        /// Set on the first point confirmed into an empty list.
        /// </summary>
        private bool _isToePoint;
        public bool IsToePoint
        {
            get { return _isToePoint; }
            set
            {
                if (_isToePoint == value)
                    return;
                _isToePoint = value;
                RaisePropertyChanged("IsToePoint");
            }
        }

        /// <summary>
        /// Assigns through the setters, so each value that differs from its default raises its
        /// notification during construction; Index and the local coordinates stay 0 until the point
        /// is ordered and located.
        /// </summary>
        public WaterDrawerPoint(double x, double y, double z, bool isOnBoundary, int benchLineIndex, bool isSetByUser)
        {
            X = x;
            Y = y;
            Z = z;
            IsOnBoundary = isOnBoundary;
            IsEmpty = false;
            BenchLineIndex = benchLineIndex;
            IsSetByUser = isSetByUser;
            IsToePoint = false;
        }

        /// <summary>
        /// Placeholder with all coordinates at 0 and HashCode at 1, used where a lookup finds
        /// nothing.
        /// </summary>
        public WaterDrawerPoint()
        {
            IsEmpty = true;
        }

        public int GetIndex()
        {
            return BenchLineIndex;
        }
    }
}
