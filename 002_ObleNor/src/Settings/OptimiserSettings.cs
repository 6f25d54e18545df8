/*
 * Groups the optimiser entries of a cross-section as view models that are each built once and
 * never replaced, so the view and PropertyDefinition read the same instances. Free-form answers
 * are text entries, and numeric answers are number entries that carry a lower bound and a default.
 */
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
        public TextEntryViewModel PowerFitType { get; } = new TextEntryViewModel { Label = "Power fit type", Tip = "Type of power fit of the slope profile", Units = "", Value = "" };
        public TextEntryViewModel StartProfile { get; } = new TextEntryViewModel { Label = "Start profile", Tip = "Slope profile the optimisation starts from", Units = "", Value = "" };
        public TextEntryViewModel StartOSA { get; } = new TextEntryViewModel { Label = "Start overall slope angle", Tip = "Overall slope angle the optimisation starts from", Units = " °", Value = "" };
        public TextEntryViewModel MaxIterations { get; } = new TextEntryViewModel { Label = "Max iterations", Tip = "Maximum number of iterations of the optimiser", Units = "", Value = "" };
        /// <summary>
        /// The two counts, workers and FoS iterations, have a lower bound of 1, while the
        /// resolution and tolerances below accept 0.
        /// </summary>
        public NumberEntryViewModel NWorkers { get; } = new NumberEntryViewModel { Label = "Workers", Tip = "Number of CPUs the optimiser runs on", Units = "", Min = 1, Default = 4 };
        public NumberEntryViewModel MaxFoSIterations { get; } = new NumberEntryViewModel { Label = "Max FoS iterations", Tip = "Maximum number of iterations of the factor of safety search", Units = "", Min = 1, Default = 20 };
        public NumberEntryViewModel GridResolution { get; } = new NumberEntryViewModel { Label = "Grid resolution", Tip = "Resolution of the search grid", Units = "", Min = 0, Default = 1 };
        /// <summary>
        /// The tolerance defaults are small fractions such as 0.01 and 0.001, and each is handed to
        /// its NumberEntryViewModel as Default, with no Value set here.
        /// </summary>
        public NumberEntryViewModel FoSTolerance { get; } = new NumberEntryViewModel { Label = "FoS tolerance", Tip = "Tolerance on the factor of safety", Units = "", Min = 0, Default = 0.01 };
        public NumberEntryViewModel TolBind { get; } = new NumberEntryViewModel { Label = "Binding tolerance", Tip = "Tolerance of the binding constraints", Units = "", Min = 0, Default = 0.001 };
        public NumberEntryViewModel MeshTolerance { get; } = new NumberEntryViewModel { Label = "Mesh tolerance", Tip = "Tolerance of the mesh", Units = "", Min = 0, Default = 0.001 };
        public NumberEntryViewModel Threshold1 { get; } = new NumberEntryViewModel { Label = "Threshold 1", Tip = "Convergence threshold of the optimiser", Units = "", Min = 0, Default = 0.01 };
    }
}
