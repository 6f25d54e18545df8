using ObleNor.Settings;
using ObleNor.ViewModel.Application.Explorer;
using System;

namespace ObleNor
{

    /// <summary>
    /// Class SimulationInputModel.
    /// Implements the <see cref="ObleNor.BaseViewModel" />
    /// </summary>
    /// <seealso cref="ObleNor.BaseViewModel" />
    public class SimulationInputModel : BaseViewModel
    {
        /// <summary>
        /// The name
        /// </summary>
        private string _name;
        /// <summary>
        /// The simulation project
        /// </summary>
        private Project _simulationProject;
        /// <summary>
        /// The slice item
        /// </summary>
        private SectionItem _sliceItem;
        /// <summary>
        /// The simulation input definition
        /// </summary>
        private SimulationInputDefinition _simulationInputDef;

        /// <summary>
        /// The slice points definition
        /// </summary>
        private SlicePointsDefinition _slicePointsDef;

        /// <summary>
        /// The json generator tool
        /// </summary>
        private JSONGenerator _jsonGeneratorTool;
        /// <summary>
        /// The CSV generator tool
        /// </summary>
        private CSVGenerator _csvGeneratorTool;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => _name;
            set
            {
                // Ordinal comparison, so a change of case alone counts as a new name.
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the simulation project.
        /// </summary>
        /// <value>The simulation project.</value>
        public Project SimulationProject
        {
            get => _simulationProject;
            set
            {
                if (Equals(_simulationProject, value)) return;
                _simulationProject = value;
                RaisePropertyChanged("SimulationProject");
            }
        }

        /// <summary>
        /// Gets or sets the slice item.
        /// </summary>
        /// <value>The slice item.</value>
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
        /// <summary>
        /// Gets or sets the simulation input definition.
        /// </summary>
        /// <value>The simulation input definition.</value>
        public SimulationInputDefinition SimulationInputDef
        {
            get => _simulationInputDef;
            set
            {
                if (Equals(_simulationInputDef, value)) return;
                _simulationInputDef = value;
                RaisePropertyChanged("SimulationInputDef");
            }
        }

        /// <summary>
        /// Gets or sets the slice points definition.
        /// </summary>
        /// <value>The slice points definition.</value>
        public SlicePointsDefinition SlicePointsDef
        {
            get => _slicePointsDef;
            set
            {
                if (Equals(_slicePointsDef, value)) return;
                _slicePointsDef = value;
                RaisePropertyChanged("SlicePointsDef");
            }
        }

        /// <summary>
        /// Gets or sets the json generator tool.
        /// </summary>
        /// <value>The json generator tool.</value>
        public JSONGenerator JSONGeneratorTool
        {
            get => _jsonGeneratorTool;
            set
            {
                if (Equals(_jsonGeneratorTool, value)) return;
                _jsonGeneratorTool = value;
                RaisePropertyChanged("JSONGeneratorTool");
            } 
        }
        /// <summary>
        /// Gets or sets the CSV generator tool.
        /// </summary>
        /// <value>The CSV generator tool.</value>
        public CSVGenerator CSVGeneratorTool
        {
            get => _csvGeneratorTool;
            set
            {
                if (Equals(_csvGeneratorTool, value)) return;
                _csvGeneratorTool = value;
                RaisePropertyChanged("CSVGeneratorTool");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationInputModel"/> class.
        /// </summary>
        /// <param name="slice">The slice.</param>
        public SimulationInputModel(SectionItem slice)
        {
            SliceItem = slice;
            Name = slice.Name;
            SimulationInputDef = new SimulationInputDefinition();
            JSONGeneratorTool = new JSONGenerator(slice);
            CSVGeneratorTool = new CSVGenerator(slice);
        }

        /// <summary>
        /// Generates the json.
        /// </summary>
        /// <param name="aFileName">Name of a file.</param>
        /// <param name="aFormat">a format.</param>
        public void GenerateJSON(string aFileName, int aFormat)
        {
            // A new definition per export starts its lists empty. The property-assigning steps
            // append crest and road values rather than replacing them, so a reused definition
            // would carry entries from the last run.
            SimulationInputDef = new SimulationInputDefinition();
            JSONGeneratorTool.GenerateJSON(aFileName, aFormat);          
        }

        public void GenerateJSONSlicePoints(string aFileName, int aFormat)
        {
            // The format argument alone decides what is written. Only 10 writes slice points;
            // passing 7 here writes the simulation input instead.
            SlicePointsDef = new SlicePointsDefinition();
            JSONGeneratorTool.GenerateJSON(aFileName, aFormat);
        }
    }
}
