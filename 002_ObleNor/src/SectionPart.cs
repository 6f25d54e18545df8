/*
 * Represents one section part: a layer of a parent SectionItem that is tied to a ShapeItem. It
 * copies strength and bench values from that ShapeItem into its own properties. Its checked state
 * controls whether its slice layer is shown through View. Changing that state also recomputes the
 * parent's checkbox from all sibling parts. When no sibling is checked and the parent is
 * unchecked, it hides the parent's overlays.
 */
using ObleNor.ViewModel.Application.Explorer;
using System;
using System.Linq;

namespace ObleNor
{
    public class SectionPart : OCCTItem
    {
        public ShapeItem ofShapeItem { get; }

        public SectionItem Parent { get; }

        /// <summary>
        /// Backing field for Properties; it is assigned in the constructor before
        /// copyPropertiesFromParent writes into it.
        /// </summary>
        private SectionPartProperties properties;
        private bool _IsSelectorVisible = false;

        public SectionPartProperties Properties
        {
            get
            {
                return properties;
            }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (Equals(properties, value))
                    return;

                properties = value;
                RaisePropertyChanged("Properties");
            }
        }

        /// <summary>
        /// New parts start checked; null is allowed by the type but SetIsChecked reads it with
        /// .Value.
        /// </summary>
        private bool? _isChecked = true;

        public SectionPart(string name, Project project, OCCTProxy proxy, double tag, ShapeItem ofShapeItem, SectionItem parent, double hashCode)
            : base(name, project, proxy, tag)
        {
            ObjectType = ObjectType.SectionPart;
            // Properties, Parent and ofShapeItem must all be assigned before
            // copyPropertiesFromParent runs, since it writes to Properties and Parent.Properties
            // from ofShapeItem.
            Properties = new SectionPartProperties(this);
            Parent = parent;

            // A part named Water_table keeps whatever ParentTag the base gives it; SetIsChecked
            // and SetDisplayedOnAIS read ParentTag.Value, so it must hold a value by then.
            if (name != "Water_table")
            {
                ParentTag = parent.tag;
            }

            this.ofShapeItem = ofShapeItem;

            copyPropertiesFromParent();

            HashCode = hashCode;
        }

        public bool IsSelectorVisible
        {
            get
            {
                return _IsSelectorVisible;
            }
            set
            {
                if (_IsSelectorVisible == value)
                    return;

                _IsSelectorVisible = value;
                RaisePropertyChanged("IsSelectorVisible");
            }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // SetIsChecked repeats this comparison; only this setter raises PropertyChanged,
                // so calling SetIsChecked directly updates the viewer without notifying bindings.
                if (Nullable.Equals(_isChecked, value))
                    return;

                SetIsChecked(value);
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Stores the new state and shows or hides this part's slice layer. It then derives the
        /// parent's checkbox from all parts in Parent.Items, including this one, and clears the
        /// parent's overlays when none is checked.
        /// </summary>
        public void SetIsChecked(bool? value)
        {
            if (value == _isChecked)
                return;

            _isChecked = value;

            // The double tags are truncated to integers for the native handles; parentTag holds
            // this part's own tag and sliceTag holds its ParentTag.
            var parentTag = (IntPtr)(long)tag;
            var sliceTag = (IntPtr)(long)ParentTag.Value;

            // A null value throws here, so callers are expected to pass true or false.
            if (!_isChecked.Value)
            {
                View.Uncheck_Slice_Layer(parentTag, sliceTag);
            }
            else
            {
                View.Check_Slice_Layer(parentTag, sliceTag);
            }

            // The first flag stays true unless some part is explicitly false; the second becomes
            // true if any part is explicitly true.
            bool allParentSectionPartsUnshared = true;
            bool foundChecked = false;

            //Set checked value of parent checkbox based on checked value of self and its siblings
            foreach (SectionPart sectionPart in Parent.Items)
            {
                if (sectionPart._isChecked == false)
                {
                    allParentSectionPartsUnshared = false;
                }
                else if (sectionPart._isChecked == true)
                {
                    foundChecked = true;
                }
            }

            _ = Parent.IsChecked.Value;

            // Example: parts [true, true] with the parent unchecked set IsCheckedFromLayer to
            // true, while [true, false] with the parent checked set it to null, shown as
            // indeterminate.
            if (allParentSectionPartsUnshared)
            {
                if (Parent.IsChecked == true)
                {
                    return;
                }
                else
                {
                    Parent.IsCheckedFromLayer = true;
                    return;
                }
            }
            else if (!allParentSectionPartsUnshared && Parent.IsChecked.Value == true)
            {
                Parent.IsCheckedFromLayer = null;
                return;
            }
            else if (!foundChecked)
            {
                if (!Parent.IsChecked.Value)
                {
                    View.EraseCrestPoints();
                    View.EraseIntersectionPoints();
                    View.HideBenchLines((int)Parent.tag);
                    View.HideSliceItemShape((IntPtr)(int)Parent.tag, "Slope_region");
                    View.HideSliceItemShape((IntPtr)(int)Parent.tag, "Piezometric_line");

                    // Water points are hidden one by one, using their list index plus their
                    // HashCode to identify each point.
                    var waterPoints = Parent.Properties.WaterDrawerPoints.confirmedValidPoints;
                    if (waterPoints.Count > 0)
                    {
                        foreach (var index in Enumerable.Range(0, waterPoints.Count))
                        {
                            View.HideWaterPoint(index, (IntPtr)(int)Parent.tag, waterPoints[index].HashCode);
                        }
                    }

                    // Refreshes the viewer once after all the hide calls.
                    View.UpdateCurrentViewer();
                }
                
            }
        }

        /// <summary>
        /// Pushes the current _isChecked state to the viewer again, without comparing or changing
        /// it and without touching the parent checkbox.
        /// </summary>
        public void SetDisplayedOnAIS(bool value)
        {
            var parentTag = (IntPtr)(long)tag;
            var sliceTag = (IntPtr)(long)ParentTag.Value;

            if (!_isChecked.Value)
            {
                View.Uncheck_Slice_Layer(parentTag, sliceTag);
            }
            else
            {
                View.Check_Slice_Layer(parentTag, sliceTag);
            }
        }


        /// <summary>
        /// Leaves Parent, ofShapeItem and Properties unset; the other methods need them set before
        /// use.
        /// </summary>
        public SectionPart() { }

        /// <summary>
        /// Copies each non-null value from ofShapeItem and points the matching parent selector at
        /// that field. Within one selector group, the last non-null field in this order wins. For
        /// example, if both Phi and Cohesion are set, mohrCoulombDef ends up as Cohesion.
        /// </summary>
        public void copyPropertiesFromParent() {
            try
            {
                if (ofShapeItem.Properties.BenchHeight.Value != null)
                {
                    Properties.BenchHeight.Value = ofShapeItem.Properties.BenchHeight.Value;
                    Parent.Properties.benchDef = BenchDef.BenchHeight;
                }
                if (ofShapeItem.Properties.BenchFaceAngle.Value != null)
                {
                    Properties.BenchFaceAngle.Value = ofShapeItem.Properties.BenchFaceAngle.Value;
                    Parent.Properties.benchPropDef = BenchPropDef.BenchFaceAngle;
                }
                if (ofShapeItem.Properties.MinBermWidth.Value != null)
                {
                    Properties.MinBermWidth.Value = ofShapeItem.Properties.MinBermWidth.Value;
                    Parent.Properties.benchPropDef = BenchPropDef.MinBermWidth;
                }
                if (ofShapeItem.Properties.UnitWeight.Value != null)
                {
                    Properties.UnitWeight.Value = ofShapeItem.Properties.UnitWeight.Value;
                    Parent.Properties.benchPropDef = BenchPropDef.UnitWeight;
                }
                if (ofShapeItem.Properties.Phi.Value != null)
                {
                    Properties.Phi.Value = ofShapeItem.Properties.Phi.Value;
                    Parent.Properties.mohrCoulombDef = MohrCoulombDef.Phi;
                }
                if (ofShapeItem.Properties.Cohesion.Value != null)
                {
                    Properties.Cohesion.Value = ofShapeItem.Properties.Cohesion.Value;
                    Parent.Properties.mohrCoulombDef = MohrCoulombDef.Cohesion;
                }
                if (ofShapeItem.Properties.Sigma_ci.Value != null)
                {
                    Properties.Sigma_ci.Value = ofShapeItem.Properties.Sigma_ci.Value;
                    Parent.Properties.hoekBrownDef = HoekBrownDef.Sigma_ci;
                }
                if (ofShapeItem.Properties.GeologicalStrengthIndex.Value != null)
                {
                    Properties.GeologicalStrengthIndex.Value = ofShapeItem.Properties.GeologicalStrengthIndex.Value;
                    Parent.Properties.hoekBrownDef = HoekBrownDef.GeologicalStrengthIndex;
                }
                if (ofShapeItem.Properties.m_i.Value != null)
                {
                    Properties.m_i.Value = ofShapeItem.Properties.m_i.Value;
                    Parent.Properties.hoekBrownDef = HoekBrownDef.m_i;
                }
                if (ofShapeItem.Properties.Sigma3_max.Value != null)
                {
                    Properties.Sigma3_max.Value = ofShapeItem.Properties.Sigma3_max.Value;
                    Parent.Properties.hoekBrownDef = HoekBrownDef.Sigma3_max;
                }
                if (ofShapeItem.Properties.DisturbanceFactor.Value != null)
                {
                    Properties.DisturbanceFactor.Value = ofShapeItem.Properties.DisturbanceFactor.Value;
                    Parent.Properties.hoekBrownDef = HoekBrownDef.DisturbanceFactor;
                }

                // The strength model is copied even when it is null, unlike the values above.
                Properties.strengthModel = ofShapeItem.Properties.strengthModel;
            }
            catch (Exception ex)
            {
                // The same message is logged whatever step fails, and values copied before the
                // failure are kept.
                log.Error($"Could not copy bench height to Slice");
            }

        }
    }
}
