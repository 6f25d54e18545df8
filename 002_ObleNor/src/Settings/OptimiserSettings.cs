using ObleNor.ViewModel.Input;

namespace ObleNor.Settings
{
    /// <summary>
    /// Optimiser settings of one cross-section, as entered in OptimiserView. PropertyDefinition
    /// copies them into the JSON input (ObleNor.OptimiserSettings).
    /// </summary>
    public class OptimiserSettings : BaseViewModel
    {
        /// <summary>
        /// The text entries start empty. An empty PowerFitType or StartProfile is written as
        /// "power-2" or "Planar", and an empty StartOSA or MaxIterations as -99 (not given).
        /// </summary>
        TextEntryViewModel _PowerFitType = new TextEntryViewModel { Label = "Power fit type", Tip = "Type of power fit of the slope profile", Units = "", Value = "" };
        public TextEntryViewModel PowerFitType
        {
            get { return _PowerFitType; }
            set
            {
                if (Equals(_PowerFitType, value))
                    return;
                _PowerFitType = value;
                RaisePropertyChanged("PowerFitType");
            }
        }

        TextEntryViewModel _StartProfile = new TextEntryViewModel { Label = "Start profile", Tip = "Slope profile the optimisation starts from", Units = "", Value = "" };
        public TextEntryViewModel StartProfile
        {
            get { return _StartProfile; }
            set
            {
                if (Equals(_StartProfile, value))
                    return;
                _StartProfile = value;
                RaisePropertyChanged("StartProfile");
            }
        }

        TextEntryViewModel _StartOSA = new TextEntryViewModel { Label = "Start overall slope angle", Tip = "Overall slope angle the optimisation starts from", Units = " °", Value = "" };
        public TextEntryViewModel StartOSA
        {
            get { return _StartOSA; }
            set
            {
                if (Equals(_StartOSA, value))
                    return;
                _StartOSA = value;
                RaisePropertyChanged("StartOSA");
            }
        }

        TextEntryViewModel _MaxIterations = new TextEntryViewModel { Label = "Max iterations", Tip = "Maximum number of iterations of the optimiser", Units = "", Value = "" };
        public TextEntryViewModel MaxIterations
        {
            get { return _MaxIterations; }
            set
            {
                if (Equals(_MaxIterations, value))
                    return;
                _MaxIterations = value;
                RaisePropertyChanged("MaxIterations");
            }
        }

        /// <summary>
        /// The number entries are cast without a null check when exported, so each has a Default
        /// and its Value is never null.
        /// </summary>
        NumberEntryViewModel _NWorkers = new NumberEntryViewModel { Label = "Workers", Tip = "Number of CPUs the optimiser runs on", Units = "", Min = 1, Default = 4 };
        public NumberEntryViewModel NWorkers
        {
            get { return _NWorkers; }
            set
            {
                if (Equals(_NWorkers, value))
                    return;
                _NWorkers = value;
                RaisePropertyChanged("NWorkers");
            }
        }

        NumberEntryViewModel _MaxFoSIterations = new NumberEntryViewModel { Label = "Max FoS iterations", Tip = "Maximum number of iterations of the factor of safety search", Units = "", Min = 1, Default = 20 };
        public NumberEntryViewModel MaxFoSIterations
        {
            get { return _MaxFoSIterations; }
            set
            {
                if (Equals(_MaxFoSIterations, value))
                    return;
                _MaxFoSIterations = value;
                RaisePropertyChanged("MaxFoSIterations");
            }
        }

        NumberEntryViewModel _GridResolution = new NumberEntryViewModel { Label = "Grid resolution", Tip = "Resolution of the search grid", Units = "", Min = 0, Default = 1 };
        public NumberEntryViewModel GridResolution
        {
            get { return _GridResolution; }
            set
            {
                if (Equals(_GridResolution, value))
                    return;
                _GridResolution = value;
                RaisePropertyChanged("GridResolution");
            }
        }

        NumberEntryViewModel _FoSTolerance = new NumberEntryViewModel { Label = "FoS tolerance", Tip = "Tolerance on the factor of safety", Units = "", Min = 0, Default = 0.01 };
        public NumberEntryViewModel FoSTolerance
        {
            get { return _FoSTolerance; }
            set
            {
                if (Equals(_FoSTolerance, value))
                    return;
                _FoSTolerance = value;
                RaisePropertyChanged("FoSTolerance");
            }
        }

        NumberEntryViewModel _TolBind = new NumberEntryViewModel { Label = "Binding tolerance", Tip = "Tolerance of the binding constraints", Units = "", Min = 0, Default = 0.001 };
        public NumberEntryViewModel TolBind
        {
            get { return _TolBind; }
            set
            {
                if (Equals(_TolBind, value))
                    return;
                _TolBind = value;
                RaisePropertyChanged("TolBind");
            }
        }

        NumberEntryViewModel _MeshTolerance = new NumberEntryViewModel { Label = "Mesh tolerance", Tip = "Tolerance of the mesh", Units = "", Min = 0, Default = 0.001 };
        public NumberEntryViewModel MeshTolerance
        {
            get { return _MeshTolerance; }
            set
            {
                if (Equals(_MeshTolerance, value))
                    return;
                _MeshTolerance = value;
                RaisePropertyChanged("MeshTolerance");
            }
        }

        NumberEntryViewModel _Threshold1 = new NumberEntryViewModel { Label = "Threshold 1", Tip = "Convergence threshold of the optimiser", Units = "", Min = 0, Default = 0.01 };
        public NumberEntryViewModel Threshold1
        {
            get { return _Threshold1; }
            set
            {
                if (Equals(_Threshold1, value))
                    return;
                _Threshold1 = value;
                RaisePropertyChanged("Threshold1");
            }
        }
    }
}
