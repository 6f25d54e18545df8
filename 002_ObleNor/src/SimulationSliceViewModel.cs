/*
 * Drives one slice's cloud simulation. It names the files kept in a per-slice local folder (input
 * CSV and JSON, job id, logs, input summary, user.txt, results folder), generates and uploads the
 * input, checks or stops the remote batch job, downloads and rearranges results, and loads log,
 * summary and plot data for display. Most paths are built as SimulationFolder plus a backslash
 * plus a file name, so SimulationFolder must be set first; with it empty, CheckJobIDExists and
 * GenerateInput return false. Remote work goes through a CloudOperations instance and plotting
 * through a PlotGenerator, both created in the constructor with this view model as their argument.
 */
using ScottPlot.WPF;
using System;
using System.Windows.Threading;
using ObleNor.ViewModel.Application.Explorer;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.PerformanceData;
using Application = System.Windows.Application;
using Newtonsoft.Json;
using static System.Windows.Forms.LinkLabel;
using Amazon.S3.Model;
using System.Windows.Media.Media3D;

namespace ObleNor
{
    // VIEW MODEL SIMULATION ITEM
    public class SimulationSliceViewModel : BaseViewModel
    {
        private string _Name = "";
        public string Name {
            get
            {
                // The getter always returns SliceItem.Name and overwrites the backing field with
                // it. A value assigned through the setter therefore lasts only until the next
                // read, and SliceItem must be non-null.
                return _Name = SliceItem.Name;
            }
            set
            {
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                    return;
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }

        private Project _SimulationProject;

        public Project SimulationProject {
            get => _SimulationProject ;
            set
            {
                if ( Equals( _SimulationProject , value))
                    return;
                _SimulationProject = value;
                RaisePropertyChanged("SimulationProject");
            }
        }

        private SectionItem _SliceItem;
        public SectionItem SliceItem
        {
            get => _SliceItem;
            set
            {
                if (Equals(_SliceItem, value))
                    return;
                _SliceItem = value;
                // Name is derived from SliceItem, so replacing the slice item must also notify
                // Name for bindings to re-read it.
                RaisePropertyChanged("Name");
                RaisePropertyChanged("SliceItem");
            }
        }

        private SimulationInputModel _SimulationInput;

        public SimulationInputModel SimulationInput
        {
            get => _SimulationInput;
            set
            {
                if (Equals(_SimulationInput, value))
                    return;
                _SimulationInput = value;
                RaisePropertyChanged("SimulationInput");
            }
        }

        private string _SimulationFolder = "";
        public string SimulationFolder
        {
            get
            {
                return _SimulationFolder;
            }
            set
            {
                if (string.Equals(_SimulationFolder, value, StringComparison.Ordinal))
                    return;
                // Setting the folder also rebuilds the input path as folder + "\" +
                // SimulationInputName; for example, "C:\sim" gives "C:\sim\input.csv". The backing
                // field is written directly, so no SimulationInputPath notification is raised, and
                // a path set earlier through its own setter is overwritten.
                _SimulationInputPath = value + @"\" + SimulationInputName;
                _SimulationFolder = value;
                RaisePropertyChanged("SimulationFolder");
            }
        }

        private string _SimulationInputPath = "";
        public string SimulationInputPath
        {
            get
            {
                return _SimulationInputPath;
            }
            set
            {
                if (string.Equals(_SimulationInputPath, value, StringComparison.Ordinal))
                    return;
                _SimulationInputPath = value;
                RaisePropertyChanged("SimulationInputPath");
            }
        }

        private string _SimulationResultsFolderName = "results";
        public string SimulationResultsFolderName
        {
            get
            {
                return _SimulationResultsFolderName;
            }
            set
            {
                if (string.Equals(_SimulationResultsFolderName, value, StringComparison.Ordinal))
                    return;
                _SimulationResultsFolderName = value;
                RaisePropertyChanged("SimulationResultsFolderName");
            }
        }

        /// <summary>
        /// Fixed file name of the generated CSV. It is used for the local input path, as the name
        /// passed when uploading, and as the CSV written by GenerateInput.
        /// </summary>
        private string SimulationInputName = "input.csv";

        private string _LogsFile = "command_window.txt";
        public string LogsFile
        {
            get
            {
                return _LogsFile;
            }
            set
            {
                if (string.Equals(_LogsFile, value, StringComparison.Ordinal))
                    return;
                _LogsFile = value;
                RaisePropertyChanged("LogsFile");
            }
        }

        private string _InputSummaryFile = "input_summary.txt";
        public string InputSummaryFile
        {
            get
            {
                return _InputSummaryFile;
            }
            set
            {
                if (string.Equals(_InputSummaryFile, value, StringComparison.Ordinal))
                    return;
                _InputSummaryFile = value;
                RaisePropertyChanged("InputSummaryFile");
            }
        }

        private string _JobIDFile = "job_id.txt";
        public string JobIDFile 
        {
            get
            {
                return _JobIDFile;
            }
            set
            {
                if (string.Equals(_JobIDFile, value, StringComparison.Ordinal))
                    return;
                _JobIDFile = value;
                RaisePropertyChanged("JobIDFile");
            }
        }

        private string _InputJSONFile = "input.json";
        public string InputJSONFile
        {
            get
            {
                return _InputJSONFile;
            }
            set
            {
                if (string.Equals(_InputJSONFile, value, StringComparison.Ordinal))
                    return;
                _InputJSONFile = value;
                RaisePropertyChanged("InputJSONFile");
            }
        }

        private string _InputSummaryContent = "";
        public string InputSummaryContent
        {
            get
            {
                return _InputSummaryContent;
            }
            set
            {
                if (string.Equals(_InputSummaryContent, value, StringComparison.Ordinal))
                    return;
                _InputSummaryContent = value;
                RaisePropertyChanged("InputSummaryContent");
            }
        }

        private string _LogsContent = "";
        public string LogsContent
        {
            get
            {
                return _LogsContent;
            }
            set
            {
                if (string.Equals(_LogsContent, value, StringComparison.Ordinal))
                    return;
                _LogsContent = value;
                RaisePropertyChanged("LogsContent");
            }
        }

        private string _ResultSummaryContent = "";
        public string ResultSummaryContent
        {
            get
            {
                return _ResultSummaryContent;
            }
            set
            {
                if (string.Equals(_ResultSummaryContent, value, StringComparison.Ordinal))
                    return;
                _ResultSummaryContent = value;
                RaisePropertyChanged("ResultSummaryContent");
            }
        }

        private string _ResultSummaryPath = "";
        public string ResultSummaryPath
        {
            get
            {
                return _ResultSummaryPath;
            }
            set
            {
                if (string.Equals(_ResultSummaryPath, value, StringComparison.Ordinal))
                    return;
                _ResultSummaryPath = value;
                RaisePropertyChanged("ResultSummaryPath");
            }
        }

        private string _PlotFile = "";
        public string PlotFile
        {
            get
            {
                return _PlotFile;
            }
            set
            {
                if (string.Equals(_PlotFile, value, StringComparison.Ordinal))
                    return;
                _PlotFile = value;
                RaisePropertyChanged("PlotFile");
            }
        }


        /// <summary>
        /// Button state is held as text: the constructor sets Content "Start", IsEnabled "True" and
        /// Loading "False". HandleStopRequest switches Content to "Stopping" and Loading to "True".
        /// </summary>
        private string _StartStop_Content;
        public string StartStop_Content
        {
            get
            {
                return _StartStop_Content;
            }
            set
            {
                if (string.Equals(_StartStop_Content, value, StringComparison.Ordinal))
                    return;
                _StartStop_Content = value;
                RaisePropertyChanged("StartStop_Content");
            }
        }

        private string _StartStop_Loading;
        public string StartStop_Loading
        {
            get
            {
                return _StartStop_Loading;
            }
            set
            {
                if (string.Equals(_StartStop_Loading, value, StringComparison.Ordinal))
                    return;
                _StartStop_Loading = value;
                RaisePropertyChanged("StartStop_Loading");
            }
        }

        private string _StartStop_IsEnabled;

        public string StartStop_IsEnabled
        {
            get
            {
                return _StartStop_IsEnabled;
            }
            set
            {
                if (string.Equals(_StartStop_IsEnabled, value, StringComparison.Ordinal))
                    return;
                _StartStop_IsEnabled = value;
                RaisePropertyChanged("StartStop_IsEnabled");
            }
        }

        private string _Fetch_IsEnabled = "True";
        public string Fetch_IsEnabled
        {
            get
            {
                return _Fetch_IsEnabled;
            }
            set
            {
                if (string.Equals(_Fetch_IsEnabled, value, StringComparison.Ordinal))
                    return;
                _Fetch_IsEnabled = value;
                RaisePropertyChanged("Fetch_IsEnabled");
            }
        }

        private string _Fetch_Content;
        public string Fetch_Content
        {
            get
            {
                return _Fetch_Content;
            }
            set
            {
                if (string.Equals(_Fetch_Content, value, StringComparison.Ordinal))
                    return;
                _Fetch_Content = value;
                RaisePropertyChanged("Fetch_Content");
            }
        }

        private string _Fetch_Loading;
        public string Fetch_Loading
        {
            get
            {
                return _Fetch_Loading;
            }
            set
            {
                if (string.Equals(_Fetch_Loading, value, StringComparison.Ordinal))
                    return;
                _Fetch_Loading = value;
                RaisePropertyChanged("Fetch_Loading");
            }
        }

        private string _BatchJobStatus;
        public string BatchJobStatus
        {
            get
            {
                return _BatchJobStatus;
            }
            set
            {
                if (string.Equals(_BatchJobStatus, value, StringComparison.Ordinal))
                    return;
                _BatchJobStatus = value;
                RaisePropertyChanged("BatchJobStatus");
            }
        }

        private PlotGenerator _PlotTool;
        public PlotGenerator PlotTool {
            get => _PlotTool;
            set
            {
                if (Equals(_PlotTool, value))
                    return;
                _PlotTool = value;
                RaisePropertyChanged("PlotTool");
            }
        }

        private CloudOperations _CloudTool;

        public CloudOperations CloudTool {
            get => _CloudTool;
            set
            {
                if (Equals(_CloudTool, value))
                    return;
                _CloudTool = value;
                RaisePropertyChanged("CloudTool");
            }
        }

        /// <summary>
        /// SimulationProject and SimulationInput are copied from the slice once, so they do not
        /// follow later reassignments on the slice. Name is the exception, because its getter
        /// always reads through SliceItem.
        /// </summary>
        public SimulationSliceViewModel(SectionItem slice)
        {
            SliceItem = slice;
            SimulationProject = slice.Project;
            SimulationInput = slice.SimulationInput;
            Name = slice.Name;

            PlotTool = new PlotGenerator(this);
            CloudTool = new CloudOperations(this);
            StartStop_Content = "Start";
            StartStop_IsEnabled = "True";
            StartStop_Loading = "False";
            Fetch_IsEnabled = "True";
            Fetch_Loading = "False";
            Fetch_Content = "Fetch results";
        }

        /// <summary>
        /// Returns "" when no job id file exists in SimulationFolder. Otherwise it passes the full
        /// path of the job id file to the cloud tool and returns the status text it gives back.
        /// </summary>
        public string GetBatchJobStatus()
        {
            string result = "";
            if (CheckJobIDExists())
            {
                string JobIDFullPath = SimulationFolder + @"\" + JobIDFile;
                result = CloudTool.GetBatchJobStatus(JobIDFullPath);
            }
            return result;
        }

        /// <summary>
        /// Returns true only when a job id file exists and the cloud tool accepts the stop request;
        /// the button then shows "Stopping" with its loading flag on. A refused request resets the
        /// button to "Start". With no job id file, nothing is changed and false is returned.
        /// </summary>
        public bool HandleStopRequest()
        {
            bool result = false;

            if (CheckJobIDExists())
            {
                string JobIDFullPath = SimulationFolder + @"\" + JobIDFile;

                if (SimulationFolder != "")
                {
                    bool StopRequestSent = CloudTool.StopBatchJob(JobIDFullPath);
                    if (StopRequestSent)
                    {
                        StartStop_Content = "Stopping";
                        StartStop_Loading = "True";
                        result = true;
                    }
                    else
                    {
                        StartStop_Content = "Start";
                        StartStop_Loading = "False";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the user-selection dialog modally, so this call blocks until the dialog closes.
        /// When a user was chosen, the account name is saved to user.txt in SimulationFolder,
        /// replacing any earlier file; the folder must exist or WriteAllText throws.
        /// </summary>
        public bool SetUsername()
        {
            bool result = false;
            SimulationUserSelect userSelector = new SimulationUserSelect(this);
            userSelector.ShowDialog();
            if (userSelector.UsernameIsSet)
            {
                result = true;

                string UserFile = SimulationFolder + @"\user.txt";
                if (File.Exists(UserFile)) File.Delete(UserFile);
                File.WriteAllText(UserFile, CloudTool.AccountSettings.Username.Value);
            }
            return result;
        }

        /// <summary>
        /// A saved user.txt is accepted only after CheckProfile approves it: the name goes into
        /// UsernameToCheck first and is copied to Username only on success. A failed check returns
        /// false without prompting; only a missing file opens the dialog through SetUsername.
        /// </summary>
        public bool GetOrSetUsernameFromFile()
        {
            bool result = false;
            string UserFile = SimulationFolder + @"\user.txt";
            string User = "";
            
            if (File.Exists(UserFile))
            {
                User = File.ReadAllText(UserFile);
                CloudTool.AccountSettings.UsernameToCheck.Value = User;
                result = CloudTool.AccountSettings.CheckProfile();
                if (result) CloudTool.AccountSettings.Username.Value = User;
            }
            else
            {
                result = SetUsername(); 
            }
            return result;
        }

        //Checking input and consistency
        public bool CheckInputExists()
        {
            bool result = false;
            // An empty path, which is the initial value, counts as no input and does not touch the
            // file system.
            if (SimulationInputPath != "")
            {
                result = File.Exists(SimulationInputPath);
            }
            return result;
        }

        /// <summary>
        /// The job id file marks a submitted job. CleanLogFiles deletes it, after which
        /// GetBatchJobStatus returns "" and HandleStopRequest does nothing.
        /// </summary>
        public bool CheckJobIDExists()
        {
            bool result = false;
            if (SimulationFolder != "")
            {
                result = File.Exists(SimulationFolder + @"\" + JobIDFile);
            }
            return result;
        }

        public bool UploadInput()
        {
            // Passes the local input path together with the fixed name "input.csv" and returns the
            // cloud tool's success flag.
            return CloudTool.SendFileToS3(SimulationInputPath, SimulationInputName);
        }

        public bool GetResults() {
            // Both steps always run because each result is stored before they are combined.
            // ArrangeResultFiles therefore still runs when the download reported failure, and the
            // method returns true only if both steps succeed.
            bool state1 = DownloadResults();
            bool state2 = ArrangeResultFiles();
            return (state1 && state2);             
        }

        public bool DownloadResults()
        {
            // Returns the cloud tool's success flag. ArrangeResultFiles then looks for the
            // downloaded files under output\<user>\<slice name> inside SimulationFolder.
            bool result = CloudTool.DownloadFolderFromS3(SimulationFolder);
            return result;
        }

        public bool ArrangeResultFiles()
        {
            string User = CloudTool.AccountSettings.Username.Value;
            string SourceDirectory = SimulationFolder + @"\output\" + User + @"\" + Name;
            string TargetDirectory = SimulationFolder + @"\" + Name;
            string SourceDirectoryOfRes = SimulationFolder + @"\output\" + User + @"\" + Name + @"\results";
            bool result = false;

            if (!Directory.Exists(SourceDirectory))
            {
                return result;
            }
            else
            {
                // Create all of the directories
                foreach (string dirPath in Directory.GetDirectories(SourceDirectory, "*", SearchOption.AllDirectories))
                {
                    // Directories are created before copying so that each File.Copy target folder
                    // exists. Paths are mapped by plain string replacement of the source prefix.
                    Directory.CreateDirectory(dirPath.Replace(SourceDirectory, SimulationFolder));
                }

                    // Copy all the files & Replaces any files with the same name
                    foreach (string newPath in Directory.GetFiles(SourceDirectory, "*.*", SearchOption.AllDirectories))
                {
                    // Overwrite is true, so files from an earlier download are replaced one by
                    // one, while files absent from the new download are kept.
                    File.Copy(newPath, newPath.Replace(SourceDirectory, SimulationFolder), true);
                }

                string SimulationFolderPath = SimulationFolder + @"\output";
                if (Directory.Exists(SimulationFolderPath))
                {
                    // Once copying has finished, the whole output folder is deleted recursively,
                    // including any other users' or slices' downloads inside it.
                    Directory.Delete(SimulationFolderPath, true);
                }
                result = true;
            }

            return result;
        }

        //Show/Hide results
        public void BuildPlot(WpfPlot plotObj)
        {
            // Hands PlotFile and ResultSummaryPath to the plot tool. Both are set by
            // DisplayResults(), so they stay empty until results have been found.
            PlotTool.GeneratePlot(PlotFile, plotObj, ResultSummaryPath);
        }

        public void DisplayResults(WpfPlot plotObj)
        {
            // Logs must be loaded before DisplayResults() runs. That call appends the results
            // summary to LogsContent, and WriteLogs replaces LogsContent entirely.
            WriteLogs();
            WriteInputSummary();

            bool state1 = DisplayResults();
            if (state1)
            {
                PlotTool.GeneratePlot(PlotFile, plotObj, ResultSummaryPath);
            }
            else
            {
                // With no plot file found, the previous plot is cleared and the control redrawn so
                // that stale results are not shown.
                plotObj.Plot.Clear();
                plotObj.Refresh();
            }
        }

        /// <summary>
        /// Builds the input in two stages: SliceItem's SimulationInput writes input.json into
        /// SimulationFolder, then CSVGenerator reads that JSON and saves input.csv beside it.
        /// Returns true only when the JSON file exists afterwards, the generator reports success
        /// and the save succeeds. An empty SimulationFolder returns false at once.
        /// </summary>
        public bool GenerateInput()
        {
            bool result = false;
            string JSONFile = SimulationFolder + @"\" + InputJSONFile;
            string CSVFile = SimulationFolder + @"\" + SimulationInputName;
            if (SimulationFolder != "")
            {
                SliceItem.SimulationInput.GenerateJSON(JSONFile, 7);
                if (File.Exists(JSONFile))
                {
                    CSVGenerator csv = new CSVGenerator();
                    csv.GenerateInputCSV(JSONFile, 9);
                    if (csv.GeneratorStatus == true)
                    {
                        bool state = csv.SaveCSVFile(CSVFile);
                        if (state) { result = true; } 
                        else { result = false; }
                    } else { result = false; }
                }
            }

            return result;
        }

        /// <summary>
        /// Clears only the displayed text; the files on disk are untouched.
        /// </summary>
        public void ClearResultsContent()
        {
            LogsContent = "";
            InputSummaryContent = "";
            ResultSummaryContent = "";
        }

        /// <summary>
        /// Deletes the results folder and everything in it; a missing folder is ignored.
        /// </summary>
        public void DeleteResultsDIR()
        {
            string DIR = SimulationFolder + @"\" + SimulationResultsFolderName;
            if (Directory.Exists(DIR))
            {
                Directory.Delete(DIR, true);
            }
        }

        /// <summary>
        /// Removes the job id, log and input summary files from SimulationFolder, each only if it
        /// is present.
        /// </summary>
        public void CleanLogFiles()
        {
            string JobIDPath = SimulationFolder + @"\" + JobIDFile;
            string LogPath = SimulationFolder + @"\" + LogsFile;
            string InputSummaryPath = SimulationFolder + @"\" + InputSummaryFile;

            if (File.Exists(JobIDPath))
            {
                File.Delete(JobIDPath);
            }
            if (File.Exists(LogPath))
            {
                File.Delete(LogPath);
            }
            if (File.Exists(InputSummaryPath))
            {
                File.Delete(InputSummaryPath);
            }
        }

        /// <summary>
        /// Loads the log file into LogsContent, or sets it to "" when the file is missing. The
        /// return value tells whether the file was found.
        /// </summary>
        public bool WriteLogs()
        {
            string LogPath = SimulationFolder + @"\" + LogsFile;
            if (File.Exists(LogPath))
            {
                string Content = File.ReadAllText(LogPath);
                LogsContent = Content;
                return true;
            }
            LogsContent = "";
            return false;
        }

        /// <summary>
        /// Same pattern as WriteLogs, for the input summary file and InputSummaryContent.
        /// </summary>
        public bool WriteInputSummary()
        {
            string InputSummaryPath = SimulationFolder + @"\" + InputSummaryFile;
            if (File.Exists(InputSummaryPath))
            {
                string Content = File.ReadAllText(InputSummaryPath);
                InputSummaryContent = Content;
                return true;
            }
            InputSummaryContent = "";
            return false;
        }

        /// <summary>
        /// Reads the same input summary file as WriteInputSummary but, unlike it, leaves
        /// InputSummaryContent unchanged when the file is missing.
        /// </summary>
        public bool WriteResultSummary()
        {
            string SummaryPath = SimulationFolder + @"\" + InputSummaryFile;
            if (File.Exists(SummaryPath))
            {
                string Content = File.ReadAllText(SummaryPath);
                InputSummaryContent = Content;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks in SimulationFolder\results for files ending in "_plot.txt" and uses the first one
        /// returned as PlotFile. Returns false when the folder is missing, empty or holds no such
        /// file, leaving PlotFile and ResultSummaryPath unchanged.
        /// </summary>
        public bool DisplayResults()
        {
            string ResultPath = SimulationFolder + @"\" + SimulationResultsFolderName;
            if (Directory.Exists(ResultPath))
            {
                if (Directory.GetFiles(ResultPath).Length != 0)
                {
                    if (Directory.GetFiles(ResultPath, "*_plot.txt").Length != 0)
                    {
                        var example = Directory.GetFiles(ResultPath, "*_plot.txt")[0];
                        PlotFile = example;
                        string plotSuffix = "_plot.txt";
                        // The summary path is the plot path with "_plot.txt" replaced by ".txt";
                        // for example, "C:\sim\results\run_plot.txt" gives
                        // "C:\sim\results\run.txt". The suffix match ignores case.
                        ResultSummaryPath = (example.EndsWith(plotSuffix, StringComparison.OrdinalIgnoreCase)
                            ? example.Substring(0, example.Length - plotSuffix.Length)
                            : example.TrimEnd(new char[] { '_', 'p', 'l', 'o', 't', '.', 't', 'x', 't' })) + ".txt";
                        if (File.Exists(ResultSummaryPath))
                        {
                            ResultSummaryContent = File.ReadAllText(ResultSummaryPath);
                            // Appended after a separator line, so LogsContent should already hold
                            // the log text. Each call appends the summary again.
                            LogsContent += "\n|------------------ RESULTS -----------------|\n" + ResultSummaryContent;
                        }
                        // Returns true once a plot file exists, even when the matching summary
                        // file does not.
                        return true;
                    } else { return false; }
                } else { return false; }
            } else { return false; }
        }

    }
}
