/*
 * Holds the editable rock-mass and bench-geometry inputs of one solid as number entries, and keeps
 * two other copies of them current whenever one changes. The constructor records the solid and
 * calls bindToOcaf, which hooks every entry's PropertyChanged event. Each handler first passes the
 * value by name to the solid's view through setShapeOCAFProperties. It then copies the value onto
 * the same-named entry of every section layer cut from that solid. Bench height and minimum berm
 * width are linked, so an empty berm width is filled in from the height, and the material model
 * choice is sent to the view by its own setter rather than by a handler.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;

using System.ComponentModel;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;

using ObleNor.ViewModel.Input;

namespace ObleNor.GeoParameters
{
    public partial class GeoProperties : BaseViewModel
    {


        public GeoProperties(ShapeItem shape)
        {
            // The backing field is written directly because the setter would call ofShape.View
            // while ofShape is still unassigned; as a result, this initial Mohr-Coulomb choice is
            // not sent to the view here.
            _MaterialPropertyType = StrengthModel.Mohr_Coulomb;
            this.ofShape = shape;

            // Hooking has to come after ofShape is set, because every handler reads it. The
            // handlers are attached to the entry instances that exist at this moment.
            bindToOcaf();
        }

        /// <summary>
        /// Each call adds another handler to every entry, so a second call makes each change get
        /// stored and copied once more. copyProppertyToSlice runs on any notification from the
        /// entry, while updateProperties stores the value only when "Value" changes.
        /// </summary>
        public void bindToOcaf()
        {
            BenchFaceAngle.PropertyChanged += (a, b) => { updateProperties(a, b, "BenchFaceAngle"); copyProppertyToSlice((NumberEntryViewModel)a, "BenchFaceAngle"); };
            // Clearing the berm width refills it from the bench height: with a height of 10 it
            // becomes 4.5 + 0.2 × 10 = 6.5. That assignment raises a nested notification that
            // stores and copies 6.5 before this handler goes on with the same value.
            MinBermWidth.PropertyChanged += (a, b) => { if ((((NumberEntryViewModel)a).Value == null) && BenchHeight.Value != null) MinBermWidth.Value = 4.5 + 0.2 * BenchHeight.Value; updateProperties(a, b, "MinBermWidth"); copyProppertyToSlice((NumberEntryViewModel)a, "MinBermWidth"); };
            // The height fills the berm width only while the berm width is empty, so a width the
            // user typed is kept when the height changes later.
            BenchHeight.PropertyChanged += (a, b) => { var val = ((NumberEntryViewModel)a).Value; if ((MinBermWidth.Value==null) && val != null) MinBermWidth.Value = 4.5+0.2*val; updateProperties(a, b, "BenchHeight"); copyProppertyToSlice((NumberEntryViewModel)a, "BenchHeight"); };
            UnitWeight.PropertyChanged += (a, b) => { updateProperties(a, b, "UnitWeight"); copyProppertyToSlice((NumberEntryViewModel)a, "UnitWeight"); };
            Sigma_ci.PropertyChanged += (a, b) => { updateProperties(a, b, "Sigma_ci"); copyProppertyToSlice((NumberEntryViewModel)a, "Sigma_ci"); };
            GeologicalStrengthIndex.PropertyChanged += (a, b) => { updateProperties(a, b, "GeologicalStrengthIndex"); copyProppertyToSlice((NumberEntryViewModel)a, "GeologicalStrengthIndex"); };
            m_i.PropertyChanged += (a, b) => { updateProperties(a, b, "m_i"); copyProppertyToSlice((NumberEntryViewModel)a, "m_i"); };
            DisturbanceFactor.PropertyChanged += (a, b) => { updateProperties(a, b, "DisturbanceFactor"); copyProppertyToSlice((NumberEntryViewModel)a, "DisturbanceFactor"); };
            Phi.PropertyChanged += (a, b) => { updateProperties(a, b, "Phi"); copyProppertyToSlice((NumberEntryViewModel)a, "Phi"); };
            Cohesion.PropertyChanged += (a, b) => { updateProperties(a, b, "Cohesion"); copyProppertyToSlice((NumberEntryViewModel)a, "Cohesion"); };
            Sigma3_max.PropertyChanged += (a, b) => { updateProperties(a, b, "Sigma3_max"); copyProppertyToSlice((NumberEntryViewModel)a, "Sigma3_max"); };

        }

        /// <summary>
        /// Copies the entry's value to the property of the same name on every layer cut from this
        /// solid, in every cross-section of the project. Each layer then stores it through its own
        /// handler.
        /// </summary>
        public void copyProppertyToSlice(NumberEntryViewModel entry, string propertyName)
        {
            // Walks every section of the project and every part in each section.
            foreach (ObleNor.ViewModel.Application.Explorer.SectionItem section in ofShape.Project.Slices)
            {
                foreach (SectionPart layer in section.Items)
                {
                    // Only parts whose ofShapeItem is this same ShapeItem instance get the value.
                    // The target is found by name on SectionPartProperties, so propertyName must
                    // match a property there that holds a NumberEntryViewModel, or the lookup or
                    // the cast fails at run time.
                    if (layer.ofShapeItem == ofShape)
                    {
                        ((NumberEntryViewModel)typeof(SectionPartProperties).GetProperty(propertyName).GetValue(layer.Properties)).Value = entry.Value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the entry's value under updateName in the solid's view, keyed by the shape's tag.
        /// Notifications for other properties, such as Min or Max, are ignored.
        /// </summary>
        protected void updateProperties(Object sender, PropertyChangedEventArgs e, string updateName)
        {
            if (e.PropertyName == "Value")
            {
                var slider = (NumberEntryViewModel)sender;
                // An entry with neither a number nor a default is sent as -99.0, because this call
                // takes a double and not a null.
                if (slider.Value != null)
                    ofShape.View.setShapeOCAFProperties((IntPtr)(long)ofShape.tag, updateName, (double)slider.Value);
                else
                    ofShape.View.setShapeOCAFProperties((IntPtr)(long)ofShape.tag, updateName, -99.0);

            }

        }

        /// <summary>
        /// This setter only raises a change notification. Unlike MaterialPropertyType it passes
        /// nothing to the view, and the two are kept in separate fields.
        /// </summary>
        public StrengthModel strengthModel
        {
            get { return _strengthModel; }
            set
            {
                if (_strengthModel == value) return;
                _strengthModel = value;
                RaisePropertyChanged("strengthModel");
            }
        }

        /// <summary>
        /// Replacing an entry object through this or any other entry setter notifies bindings, but
        /// the handlers added by bindToOcaf stay on the previous instance.
        /// </summary>
        public NumberEntryViewModel BenchFaceAngle
        {
            get => _benchFaceAngle;
            set
            {
                if (object.Equals(_benchFaceAngle, value)) return;
                _benchFaceAngle = value;
                RaisePropertyChanged("BenchFaceAngle");
            }
        }

        public NumberEntryViewModel MinBermWidth
        {
            get => _minBermWidth;
            set
            {
                if (object.Equals(_minBermWidth, value)) return;
                _minBermWidth = value;
                RaisePropertyChanged("MinBermWidth");
            }
        }
         
        public NumberEntryViewModel BenchHeight
        {
            get => _benchHeight;
            set
            {
                if (object.Equals(_benchHeight, value)) return;
                _benchHeight = value;
                RaisePropertyChanged("BenchHeight");
            }
        }  

        public NumberEntryViewModel UnitWeight
        {
            get => _unitWeight;
            set
            {
                if (object.Equals(_unitWeight, value)) return;
                _unitWeight = value;
                RaisePropertyChanged("UnitWeight");
            }
        }

        public NumberEntryViewModel Sigma_ci
        {
            get => _sigmaCi;
            set
            {
                if (object.Equals(_sigmaCi, value)) return;
                _sigmaCi = value;
                RaisePropertyChanged("Sigma_ci");
            }

        }

        public NumberEntryViewModel GeologicalStrengthIndex
        {
            get => _geologicalStrengthIndex;
            set
            {
                if (object.Equals(_geologicalStrengthIndex, value)) return;
                _geologicalStrengthIndex = value;
                RaisePropertyChanged("GeologicalStrengthIndex");
            }

        }

        public NumberEntryViewModel m_i
        {
            get => _mi;
            set
            {
                if (object.Equals(_mi, value)) return;
                _mi = value;
                RaisePropertyChanged("m_i");
            }

        }

        public NumberEntryViewModel Sigma3_max
        {
            get => _sigma3Max;
            set
            {
                if (object.Equals(_sigma3Max, value)) return;
                _sigma3Max = value;
                RaisePropertyChanged("Sigma3_max");
            }

        }

        public NumberEntryViewModel DisturbanceFactor
        {
            get => _disturbanceFactor;
            set
            {
                if (object.Equals(_disturbanceFactor, value)) return;
                _disturbanceFactor = value;
                RaisePropertyChanged("DisturbanceFactor");
            }

        }

        public NumberEntryViewModel Phi
        {
            get => _phi;
            set
            {
                if (object.Equals(_phi, value)) return;
                _phi = value;
                RaisePropertyChanged("Phi");
            }
        }

        public NumberEntryViewModel Cohesion
        {
            get => _cohesion;
            set
            {
                if (object.Equals(_cohesion, value)) return;
                _cohesion = value;
                RaisePropertyChanged("Cohesion");
            }
        }

        public StrengthModel MaterialPropertyType {get
            {
                return _MaterialPropertyType;
            }
            set {
                // The view is called only on a real change, after listeners have been notified,
                // and the enum is passed as its int value.
                if (_MaterialPropertyType!=value)
                {
                    _MaterialPropertyType = value;
                    RaisePropertyChanged("MaterialPropertyType");
                    // Stored as the number LoadRockProperties reads: 1 Hoek-Brown, 2 Mohr-Coulomb.
                    ofShape.View.setShapeOCAFProperties((IntPtr)(long)ofShape.tag, "MaterialPropertyType", (int)value);
                }
            } }


        private StrengthModel _strengthModel;
        private StrengthModel _MaterialPropertyType;


    public  ShapeItem ofShape { get;  }

        /// <summary>
        /// Every entry except Cohesion sets Min, Max or Default, and each of those setters turns
        /// IsConstricted on, so Cohesion alone stays unconstricted.
        /// </summary>
        private NumberEntryViewModel _benchFaceAngle = new NumberEntryViewModel { Label = "Bench Face Angle", Tip = "Bench Face Inclination", Units = " °", Min = 1, Max = 90 };
        private NumberEntryViewModel _minBermWidth = new NumberEntryViewModel { Label = "Min Berm Width", Tip = "Min Berm Width: if not specified, the value is assigned from the modified Ritchie’s criteria", Units = " m", Min = 1 };
        private NumberEntryViewModel _benchHeight = new NumberEntryViewModel { Label = "Bench Height", Tip = "Bench Height", Units = " m", Min = 0 };

        private NumberEntryViewModel _unitWeight = new NumberEntryViewModel { Label = "Unit Weight", Tip = "Unit Weight in KN/m³", Units = " kN/m³", Min = 0, IsConstricted=true };
        private NumberEntryViewModel _sigmaCi = new NumberEntryViewModel { Label = "σ_ci", Tip = "Unconfined Compressive Strength of the intact rock", Units = " MPa", Min = 0, IsConstricted = true };
        private NumberEntryViewModel _geologicalStrengthIndex = new NumberEntryViewModel { Label = "Geological Strength Index", Tip = "Geological Strength Index for the rock mass", Units = " ", Min = 0, Max=100 };
        private NumberEntryViewModel _mi = new NumberEntryViewModel { Label = "Intact rock m_i value", Tip = "Value ruling the Hoek-Brown curvature", Units = " ", Min = 0, Max = 35 };
        /// <summary>
        /// A default of -1 makes Value read -1 until the user enters a number, so this entry is not
        /// sent as -99.0 even when it is left empty.
        /// </summary>
        private NumberEntryViewModel _sigma3Max = new NumberEntryViewModel { Label = "σ3_max (If unavailable use -1)", Tip = "Minor principal stress averaged along the slope failure surface", Units = " MPa", Min = -1, Default=-1};
        private NumberEntryViewModel _disturbanceFactor = new NumberEntryViewModel { Label = "Disturbance Factor", Tip = "Specify a value from 0 to 1", Units = " ", Min = 0, Max = 1 };
        private NumberEntryViewModel _phi = new NumberEntryViewModel { Label = "Friction Angle", Tip = "The Angle of Internal Friction", Units = " °", Max = 360, Min = 0 };
        private NumberEntryViewModel _cohesion = new NumberEntryViewModel { Label = "Cohesion", Tip = "KPA Cohesion", Units = " kPa" };

    }
}
