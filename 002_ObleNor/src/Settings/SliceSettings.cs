using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor.Settings
{
    /// <summary>
    /// Settings kept per cross-section. Each SectionItem builds one for itself.
    /// </summary>
    public class SliceSettings : BaseViewModel
    {
        private SectionItem _sliceItem;
        public SectionItem SliceItem
        {
            get => _sliceItem;
            set
            {
                if (Equals(_sliceItem, value)) return;
                _sliceItem = value;
                RaisePropertyChanged("SliceItem");
            }
        }

        private OptimiserSettings _optimiserSettings;
        /// <summary>
        /// Shown in OptimiserView and copied into the JSON input by PropertyDefinition.
        /// </summary>
        public OptimiserSettings OptimiserSettings
        {
            get => _optimiserSettings;
            set
            {
                if (Equals(_optimiserSettings, value)) return;
                _optimiserSettings = value;
                RaisePropertyChanged("OptimiserSettings");
            }
        }

        public SliceSettings(SectionItem slice)
        {
            SliceItem = slice;
            OptimiserSettings = new OptimiserSettings();
        }
    }
}
