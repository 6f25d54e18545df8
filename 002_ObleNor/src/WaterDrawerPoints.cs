/*
 * Holds the water-table points picked on one section slice in two stages: candidates go into an
 * unconfirmed list, and accepted ones go into a confirmed list that is kept ordered along the
 * slope. SliceItem must be set before the ordering, coordinate and hiding methods run, because
 * they read its slope side, its view and its tag. Each point confirmed after the first gets local
 * X and Z measured from the slice's toe point, with both aligned to the XZ plane through the view;
 * the points are then renumbered. The AllowSingle methods remove a conflicting confirmed point and
 * hide it in the view before a new one is taken.
 */
using ObleNor.ViewModel.Application.Explorer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObleNor
{
    public class WaterDrawerPoints : BaseViewModel
    {
        private bool _UconfirmedValidPointAdded;
        public bool UconfirmedValidPointAdded
        {
            get { return _UconfirmedValidPointAdded; }
            set
            {
                if (_UconfirmedValidPointAdded == value)
                    return;
                _UconfirmedValidPointAdded = value;
                RaisePropertyChanged("UconfirmedValidPointAdded");
            }
        }

        /// <summary>
        /// Candidates from AddUnconfirmedValidPoint; the setter also notifies
        /// latestUnconfirmedValidPoint because that property is derived from this list.
        /// </summary>
        private List<WaterDrawerPoint> _unconfirmedValidPoints;
        public List<WaterDrawerPoint> unconfirmedValidPoints
        {
            get { return _unconfirmedValidPoints; }
            set
            {
                // Equals on lists compares references, so assigning a new list always notifies
                // even when the contents match, while adding to the current list raises nothing.
                if (Equals(_unconfirmedValidPoints, value))
                    return;
                _unconfirmedValidPoints = value;
                RaisePropertyChanged("latestUnconfirmedValidPoint");
                RaisePropertyChanged("unconfirmedValidPoints");
            }
        }

        /// <summary>
        /// OrderPointsByX and OrderPointsByLocalX replace the whole list, which passes through this
        /// setter and raises the notification.
        /// </summary>
        private List<WaterDrawerPoint> _confirmedValidPoints;
        public List<WaterDrawerPoint> confirmedValidPoints
        {
            get { return _confirmedValidPoints; }
            set
            {
                if (Equals(_confirmedValidPoints, value))
                    return;
                _confirmedValidPoints = value;
                RaisePropertyChanged("confirmedValidPoints");
            }
        }

        private WaterDrawerPoint _latestUnconfirmedValidPointValue = new WaterDrawerPoint();
        public WaterDrawerPoint _latestUnconfirmedValidPoint
        {
            get { return _latestUnconfirmedValidPointValue; }
            set
            {
                if (Equals(_latestUnconfirmedValidPointValue, value))
                    return;
                _latestUnconfirmedValidPointValue = value;
                RaisePropertyChanged("_latestUnconfirmedValidPoint");
            }
        }

        /// <summary>
        /// The getter always recomputes from unconfirmedValidPoints; the setter stores into
        /// _latestUnconfirmedValidPoint.
        /// </summary>
        public WaterDrawerPoint latestUnconfirmedValidPoint
        {
            get { return GetLatestUnconfirmedPoint(); }
            set
            {
                if (Equals(latestUnconfirmedValidPoint, value))
                    return;
                _latestUnconfirmedValidPoint = value;
                RaisePropertyChanged("latestUnconfirmedValidPoint");

            }
        }
        private SectionItem _sliceItem;

        public SectionItem SliceItem
        {
            get { return _sliceItem; }
            set
            {
                if (Equals(_sliceItem, value))
                    return;
                _sliceItem = value;
                RaisePropertyChanged("SliceItem");
            }
        }

        /*---------- CONSTRUCTOR ----------*/

        public WaterDrawerPoints()
        {
            // Both lists exist from construction, so Add and Clear calls need no null checks;
            // SliceItem stays null until it is set.
            unconfirmedValidPoints = new List<WaterDrawerPoint>();
            confirmedValidPoints = new List<WaterDrawerPoint>();
        }

        /*---------- GLOBAL DEFNINITIONS ----------*/
        public WaterDrawerPoint ReturnPointByIndex(int index)
        {
            // Starts as an empty placeholder, so a missing index returns a point with IsEmpty true
            // instead of null; when several points share the index, the last one in list order
            // wins.
            WaterDrawerPoint wdp_return = new WaterDrawerPoint();
            foreach (WaterDrawerPoint wdp in confirmedValidPoints)
            {
                if (wdp.Index == index)
                {
                    wdp_return = wdp;
                }
            }

            return wdp_return;
        }

        /// <summary>
        /// Compares aPoint with the confirmed point of largest Z, counting every point whether it
        /// is on the boundary or not; a tie returns false because the test is strict. The list must
        /// hold at least one point, since First throws InvalidOperationException on an empty
        /// sequence.
        /// </summary>
        public bool HigherZPointThanBoundaryExists(WaterDrawerPoint aPoint)
        {
            double highZ = aPoint.Z;

            // Determine highest point on boundary layer
            var sortedPointList = confirmedValidPoints.OrderByDescending(p => p.Z).ToList();
            var apnt = sortedPointList.First();
            var highestZ = apnt.Z;

            if (highestZ > highZ)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only non-boundary points can return true. The list is sorted by descending Z, so the
        /// first boundary point met is the highest one, and aPoint must lie strictly above it:
        /// boundary points at Z 40 and 35 with aPoint at Z 38 give false. With no confirmed
        /// boundary point, the result stays false.
        /// </summary>
        public bool IsAboveBoundaryPnt(WaterDrawerPoint aPoint)
        {
            bool result = false;
            if (aPoint.IsOnBoundary == false)
            {
                List<WaterDrawerPoint> sortedPointList = confirmedValidPoints.OrderByDescending(p => p.Z).ToList();
                double boundaryZ = 0;
                foreach (var point in sortedPointList)
                {
                    if (point.IsOnBoundary)
                    {
                        boundaryZ = point.Z;
                        if (aPoint.Z > boundaryZ)
                        {
                            result = true;
                        }
                        break;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Orders by global X, descending when SlopeSide is true and ascending when false, then
        /// renumbers Index from 1; unlike OrderPointsByLocalX, it leaves BenchLineIndex unchanged.
        /// </summary>
        public void OrderPointsByX()
        {
            int index;

            if (SliceItem.Properties.SlopeSide)
            {
                var orderedPoints = confirmedValidPoints.OrderByDescending(p => p.X);
                confirmedValidPoints = orderedPoints.ToList();
            }
            else
            {
                var orderedPoints = confirmedValidPoints.OrderBy(p => p.X);
                confirmedValidPoints = orderedPoints.ToList();
            }

            index = 1;
            foreach (WaterDrawerPoint wdp in confirmedValidPoints)
            {
                wdp.Index = index;
                index++;
            }
        }

        /// <summary>
        /// Builds a non-empty point and appends it with no ordering and no local coordinates.
        /// </summary>
        public void AddUnconfirmedValidPoint(double x, double y, double z, bool isOnBoundary, int benchLineIndex, bool isSetByUser)
        {
            WaterDrawerPoint wdp = new WaterDrawerPoint(x, y, z, isOnBoundary, benchLineIndex, isSetByUser);
            unconfirmedValidPoints.Add(wdp);
        }

        /// <summary>
        /// The first confirmed point is marked as the toe point and added as it is. Each later
        /// point gets local coordinates from its global ones, is appended, and the list is
        /// reordered by local X, which also renumbers Index and BenchLineIndex. wasAdded ends true
        /// on every path.
        /// </summary>
        public void AddConfirmedValidPoint(WaterDrawerPoint confirmedValidPt, ref bool wasAdded)
        {
            wasAdded = false;
            if (confirmedValidPoints.Count > 0)
            {
                FindPointLocalCoords(ref confirmedValidPt, false);  // Set to false; assumes unmodified global coordinates.

                if (confirmedValidPt.IsOnBoundary)
                {
                    confirmedValidPoints.Add(confirmedValidPt);
                    wasAdded = true;
                }
                else if (confirmedValidPt.IsOnBoundary == false)
                {
                    confirmedValidPoints.Add(confirmedValidPt);
                    wasAdded = true;
                }
                // The reorder goes through SliceItem.Properties.WaterDrawerPoints, so SliceItem
                // must be set, and the sorted list is written back there.
                OrderPointsByLocalX();
            }
            else
            {
                confirmedValidPt.IsToePoint = true;
                confirmedValidPoints.Add(confirmedValidPt);
                wasAdded = true;
            }
        }

        /// <summary>
        /// The view fills outValue with six entries, an integer part and a fraction in thousandths
        /// for each of X, Y and Z, which convertToDouble joins. If the view returns nothing, the
        /// ref outputs keep whatever values the caller passed in.
        /// </summary>
        public void ConvertGlobalCoordsToXZAligned(double x, double y, double z, ref double alignedX, ref double alignedY, ref double alignedZ)
        {
            List<IntPtr> outValue = new List<IntPtr>();

            // The aligned coordinates are returned in the list; the tag is the slice tag.
            SliceItem.View.AlignGlobalPointToXZ(x, y, z, outValue, (int)SliceItem.tag);
            if (outValue.Count > 0)
            {
                alignedX = convertToDouble(outValue[0].ToInt64(), outValue[1].ToInt32());
                alignedY = convertToDouble(outValue[2].ToInt64(), outValue[3].ToInt32());
                alignedZ = convertToDouble(outValue[4].ToInt64(), outValue[5].ToInt32());
            }
        }

        /// <summary>
        /// Local coordinates are offsets from the toe point given by
        /// PropertyDefinition.GetToePoint. With alreadyAligned false, the toe and the point are
        /// both aligned first: an aligned toe at X 100, Z 50 and a point at X 130, Z 62 give
        /// X_local 30 and Z_local 12. With true, the toe's stored X and Z are subtracted directly
        /// from the point's aligned coordinates. Y_local is not set here.
        /// </summary>
        public void FindPointLocalCoords(ref WaterDrawerPoint point, bool alreadyAligned)
        {
            PropertyDefinition pd = new PropertyDefinition(SliceItem);

            WaterDrawerPoint toePoint = new WaterDrawerPoint();
            pd.GetToePoint(ref toePoint);

            // Local toe point coords
            double toeX = 0, toeY = 0, toeZ = 0;
            // Local point coords
            double ptX = 0, ptY = 0, ptZ = 0;

            if (alreadyAligned == false)
            {
                // Global coordinates need to be converted. NOT assumed that the coordinates are already XZ aligned.
                ConvertGlobalCoordsToXZAligned(toePoint.X, toePoint.Y, toePoint.Z, ref toeX, ref toeY, ref toeZ);
                ConvertGlobalCoordsToXZAligned(point.X, point.Y, point.Z, ref ptX, ref ptY, ref ptZ);
                point.X_local = ptX - toeX;
                point.Z_local = ptZ - toeZ;
            }
            else
            {
                ConvertGlobalCoordsToXZAligned(point.X, point.Y, point.Z, ref ptX, ref ptY, ref ptZ);
                point.X_local = ptX - toePoint.X;
                point.Z_local = ptZ - toePoint.Z;
            }
        }

        /// <summary>
        /// Sorts by X_local, ascending when SlopeSide is false and descending when true, then
        /// numbers Index up from 1 and BenchLineIndex down to 0: with three points, Index runs 1,
        /// 2, 3 and BenchLineIndex runs 2, 1, 0.
        /// </summary>
        public void OrderPointsByLocalX()
        {
            // Reads the confirmed list reached through SliceItem.Properties.WaterDrawerPoints
            // rather than this instance's field directly.
            List<WaterDrawerPoint> points = SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints;
            List<WaterDrawerPoint> orderedPoints = new List<WaterDrawerPoint>();
            if (!SliceItem.Properties.SlopeSide)
            {
                orderedPoints = points.OrderBy(p => p.X_local).ToList();
            }
            else
            {
                orderedPoints = points.OrderByDescending(p => p.X_local).ToList();
            }

            for (int i = 0; i < orderedPoints.Count; i++)
            {
                orderedPoints[i].Index = i + 1;
                orderedPoints[i].BenchLineIndex = orderedPoints.Count - (i + 1);
            }
            SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints = orderedPoints;
        }

        /// <summary>
        /// Applies the same ordering and numbering to a list the caller supplies; the ref parameter
        /// is replaced by a new sorted list of the same point objects, whose numbers are changed in
        /// place.
        /// </summary>
        public void OrderPointsByLocalX(ref List<WaterDrawerPoint> validPointsWithLocal)
        {
            List<WaterDrawerPoint> points = validPointsWithLocal;
            List<WaterDrawerPoint> orderedPoints = new List<WaterDrawerPoint>();
            if (SliceItem.Properties.SlopeSide == false)
            {
                orderedPoints = points.OrderBy(p => p.X_local).ToList();
            }
            else
            {
                orderedPoints = points.OrderByDescending(p => p.X_local).ToList();
            }

            for (int i = 0; i < orderedPoints.Count; i++)
            {
                orderedPoints[i].Index = i + 1;
                orderedPoints[i].BenchLineIndex = orderedPoints.Count - (i + 1);
            }
            validPointsWithLocal = orderedPoints;
        }

        public void ClearUnconfirmedPoints()
        {
            // Empties the existing list in place, so no change notification is raised for the list
            // or for latestUnconfirmedValidPoint.
            unconfirmedValidPoints.Clear();
        }

        public void ClearConfirmedPoints()
        {
            confirmedValidPoints.Clear();
        }

        /// <summary>
        /// Returns the most recently added candidate and never null: an empty list yields a new
        /// placeholder with IsEmpty true.
        /// </summary>
        public WaterDrawerPoint GetLatestUnconfirmedPoint()
        {
            WaterDrawerPoint wdp = new WaterDrawerPoint();
            var count = unconfirmedValidPoints.Count;
            if (count > 0)
            {
                wdp = unconfirmedValidPoints.Last();
            }

            return wdp;
        }

        /// <summary>
        /// Removes an earlier non-boundary confirmed point at the same level as aPoint. Levels
        /// compare by Z cast to int, which truncates toward zero, so Z 12.9 and 12.1 both match as
        /// 12. If several points match, the last one in list order is removed, and a boundary point
        /// on either side never matches.
        /// </summary>
        public void AllowSinglePerBenchLine(WaterDrawerPoint aPoint, SectionItem thisSlice)
        {
            WaterDrawerPoint valPt = new WaterDrawerPoint();
            if (confirmedValidPoints.Count > 0)
            {
                foreach (WaterDrawerPoint confPt in confirmedValidPoints)
                {
                    if (
                        ((int)confPt.Z == (int)aPoint.Z)
                        && (confPt.IsOnBoundary == false && aPoint.IsOnBoundary == false)
                        )
                    {
                        valPt = confPt;
                    }
                }
                // The view takes a zero-based position, hence Index minus one, together with the
                // slice tag and the point's HashCode.
                thisSlice.View.HideWaterPoint(valPt.Index - 1, (IntPtr)(long)thisSlice.tag, valPt.HashCode);
                confirmedValidPoints.Remove(valPt);
            }
        }

        /// <summary>
        /// Only a boundary aPoint can be accepted. The first confirmed boundary point found is
        /// hidden and removed and wasAccepted becomes true, and with no such point wasAccepted also
        /// ends true. For a non-boundary aPoint, nothing changes and wasAccepted stays false.
        /// </summary>
        public void AllowSingleBoundaryPoint(WaterDrawerPoint aPoint, SectionItem thisSlice, ref bool wasAccepted)
        {
            wasAccepted = false;
            WaterDrawerPoint valPt = new WaterDrawerPoint();
            int count = 0;
            if (aPoint.IsOnBoundary == true)
            {
                foreach (WaterDrawerPoint confPt in confirmedValidPoints)
                {
                    if (confPt.IsOnBoundary)
                    {
                        valPt = confPt;
                        wasAccepted = true;
                        count++;
                        break;
                    }
                }

                if (wasAccepted)
                {
                    thisSlice.View.HideWaterPoint(valPt.Index - 1, (IntPtr)(long)thisSlice.tag, valPt.HashCode);
                    confirmedValidPoints.Remove(valPt);
                }
                else if ((!wasAccepted) && (count == 0))
                {
                    wasAccepted = true;
                }
            }
        }
        /// <summary>
        /// Joins an integer part with a fraction counted in thousandths: 12 and 345 give 12.345,
        /// and 12 and 5 give 12.005.
        /// </summary>
        public double convertToDouble(Int64 intPrt, Int32 fracPrt)
        {
            double prec = 3.0;
            double ret = (intPrt + (fracPrt / Math.Pow(10, prec)));
            return ret;
        }
    }
}
