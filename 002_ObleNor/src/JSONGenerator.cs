/*
 * Writes a slice's data to a JSON file chosen by a format code. Each call creates a fresh
 * PropertyDefinition for the current SliceItem and hands it the file name, which then writes
 * either the full simulation input or only the layer outlines.
 */
using ObleNor.ViewModel.Application.Explorer;
using Newtonsoft.Json;

namespace ObleNor
{
    public class JSONGenerator : BaseViewModel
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
        public JSONGenerator(SectionItem slice)
        {
            SliceItem = slice;
        }
        public void GenerateJSON(string aFileName, int aFormat)
        {
            // Codes 7 and 10 are the only ones handled; any other code writes nothing and raises
            // no error.
            switch (aFormat)
            {
                case 7: BuildJSON(aFileName);break;
                case 10: BuildJSONSlicePoints(aFileName); break;

            }
        }

        public void BuildJSON(string aFileName)
        {
            PropertyDefinition propertyBuilder = new PropertyDefinition(SliceItem);
            propertyBuilder.AssignJSONProperties(aFileName);
        }

        public void BuildJSONSlicePoints(string aFileName)
        {
            PropertyDefinition propertyBuilder = new PropertyDefinition(SliceItem);
            propertyBuilder.AssignSlicePoints(aFileName);
            
        }
    }
}
