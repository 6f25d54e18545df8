using System.Collections.Generic;
using ObleNor.Settings;
using ObleNor.ViewModel.Application.Explorer;


namespace ObleNor
{
    /// <summary>
    /// Class CSVGenerator.
    /// Implements the <see cref="ObleNor.BaseViewModel" />
    /// </summary>
    /// <seealso cref="ObleNor.BaseViewModel" />
    public class CSVGenerator : BaseViewModel
    {
        /// <summary>
        /// The generator status
        /// </summary>
        private bool? _generatorStatus;

        /// <summary>
        /// The slice item
        /// </summary>
        private SectionItem _sliceItem;

        /// <summary>
        /// The input CSV process
        /// </summary>
        private InputCSVProcessing _inputCsvProcess;

        /// <summary>
        /// Gets or sets the generator status.
        /// </summary>
        /// <value>The generator status.</value>
        public bool? GeneratorStatus
        {
            // The setters raise PropertyChanged only when the value actually changes.
            get => _generatorStatus;
            set
            {
                if (_generatorStatus == value) return;
                _generatorStatus = value;
                RaisePropertyChanged("GeneratorStatus");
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
        /// Gets or sets the input CSV process.
        /// </summary>
        /// <value>The input CSV process.</value>
        public InputCSVProcessing InputCSVProcess
        {
            get => _inputCsvProcess;
            set
            {
                if (Equals(_inputCsvProcess, value)) return;
                _inputCsvProcess = value;
                RaisePropertyChanged("InputCSVProcess");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CSVGenerator"/> class.
        /// </summary>
        /// <param name="slice">The slice.</param>
        public CSVGenerator(SectionItem slice)
        {
            SliceItem = slice;
            InputCSVProcess = new InputCSVProcessing(slice);
        }

        /// <summary>
        /// Leaves SliceItem null, so only the JSON-to-CSV path needs this constructor.
        /// </summary>
        public CSVGenerator()
        {
            InputCSVProcess = new InputCSVProcessing();
        }

        /// <summary>
        /// Generates the input CSV.
        /// </summary>
        /// <param name="aFileName">Name of a file.</param>
        /// <param name="aFormat">a format.</param>
        public void GenerateInputCSV(string aFileName, int aFormat)
        {
            // Only format 9 is handled. Any other value does nothing and leaves GeneratorStatus as
            // it was.
            switch (aFormat)
            {
                case 9:
                    BuildInputCSVFromJSON(aFileName);
                    break;
            }
        }

        /// <summary>
        /// Builds the input CSV from json.
        /// </summary>
        /// <param name="aFileName">Name of a file.</param>
        public void BuildInputCSVFromJSON(string aFileName)
        {
            // Nulls in the JSON are ignored, so those properties keep the values set when the
            // definition is constructed. Parameters must be initialised before they are checked.
            // The simulation case and initial matrix are built before any material processing.
            bool isCSVGenerated = false;
            string jsondata = System.IO.File.ReadAllText(aFileName);
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            SimulationInputDefinition input = Newtonsoft.Json.JsonConvert.DeserializeObject<SimulationInputDefinition>(jsondata, settings);
            InputCSVProcess.InitParameters(input);
            if (InputCSVProcess.InputParameters != null)
            {
                InputCSVProcess.GetSimulationCase(input);
                InputCSVProcess.BuildInitialInputMatrix(input);
                // A homogeneous simulation that mixes Hoek-Brown and Mohr-Coulomb materials, or
                // any simulation with no materials of either kind, matches no branch and yields
                // false.
                if (!InputCSVProcess.IsSimulationHomogeneous())
                {
                    if(InputCSVProcess.HB_materials == 0 && InputCSVProcess.MC_materials > 0)
                    {
                        isCSVGenerated = InputCSVProcess.ProcessNonHomogenous(input);
                    }
                    else if (InputCSVProcess.HB_materials > 0 && InputCSVProcess.MC_materials == 0)
                    {
                        isCSVGenerated = InputCSVProcess.ProcessNonHomogenous(input);
                    }
                    else if(InputCSVProcess.HB_materials > 0 && InputCSVProcess.MC_materials > 0)
                    {
                        isCSVGenerated = InputCSVProcess.ProcessNonHomogenous(input);
                    }
                }
                else
                {
                    if (InputCSVProcess.HB_materials == 0 && InputCSVProcess.MC_materials > 0)
                    {
                        isCSVGenerated = InputCSVProcess.ProcessHomogenous(input);
                        
                    }
                    else if (InputCSVProcess.HB_materials > 0 && InputCSVProcess.MC_materials == 0)
                    {
                        isCSVGenerated = InputCSVProcess.ProcessHomogenous(input);
                        
                    }
                }

            }
            // After a build this is always true or false. It is null only when no build has run.
            GeneratorStatus = isCSVGenerated;
        }

        /// <summary>
        /// Saves the CSV file.
        /// </summary>
        /// <param name="aFilename">The a filename.</param>
        /// <returns>System.Boolean.</returns>
        public bool SaveCSVFile(string aFilename)
        {
            // The CSV is written only after a successful build.
            if (GeneratorStatus != null)
            {
                if (GeneratorStatus == true)
                {
                    InputCSVProcess.WriteToCSV(aFilename);
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Replaces the last letters.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="letterCount">The letter count.</param>
        /// <param name="newLetters">The new letters.</param>
        /// <returns>System.String.</returns>
        private static string ReplaceLastLetters(string text, int letterCount, string newLetters)
        {
            // For example, ("input.json", 4, "csv") gives "input.csv". A letterCount longer than
            // the text throws.
            return text.Remove(text.Length - letterCount, letterCount) + newLetters;
        }
    }
}
