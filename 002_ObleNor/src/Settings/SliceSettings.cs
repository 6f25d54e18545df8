using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor.Settings
{
    /// <summary>
    /// Settings kept per cross-section. Each SectionItem builds one for itself.
    /// </summary>
    public class SliceSettings : BaseViewModel
    {
        public SectionItem SliceItem { get; }

        /// <summary>
        /// Shown in OptimiserView and copied into the JSON input by PropertyDefinition.
        /// </summary>
        public OptimiserSettings OptimiserSettings { get; } = new OptimiserSettings();

        public SliceSettings(SectionItem slice)
        {
            SliceItem = slice;
        }
    }
}
