/*
 * Code-behind for one simulation tab's controls: it lets the user choose a cross-section slice
 * from a combo box, start or stop that slice's simulation, fetch its results and plot them into a
 * ScottPlot control. BndObj, a SimulationItemViewModel taken from DataContext, is set on Loaded
 * and when the drop-down opens, and the handlers then act on BndObj.SelectedSimulationSlice. Run
 * state is carried as string labels on the slice view model ("Start", "Preparing", "Uploading",
 * "Stop"), which the start/stop handler compares. Input generation and result downloads run on
 * BackgroundWorker threads, and UI updates happen in RunWorkerCompleted or through
 * Dispatcher.Invoke. Results are shown the same way everywhere: the plot is drawn if the slice
 * folder holds files and cleared if it is empty or an exception occurs.
 */
using ObleNor.ViewModel.Application;
using ObleNor.ViewModel.Application.Explorer;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ScottPlot;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationViewControls.xaml
    /// </summary>
    public partial class SimulationViewControls : UserControl
    {
        /// <summary>
        /// Set from DataContext in SimulationViewControls_Loaded and OnDropDownOpened; it stays
        /// null until one of them runs.
        /// </summary>
        public SimulationItemViewModel BndObj { get; set; }

        /// <summary>
        /// Assigned from SimulationProject.Slices on Loaded; OnDropDownOpened uses only its Count
        /// to decide whether to rebind the combo box.
        /// </summary>
        public ObservableCollection<OCCTItem> ProjectSlices { get; set; }

        /// <summary>
        /// Copy of SlicesComboBox.SelectedIndex, which is -1 when nothing is chosen; it is
        /// refreshed on Loaded and on each selection change, and UpdateSlicesList reapplies it
        /// after refilling the list.
        /// </summary>
        public int SelectedSliceIndex { get; set; }

        public readonly static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SimulationViewControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scans the project's top-level groups for one whose header text is exactly
        /// "Cross-Sections" and returns that group's children. If several groups match, the last
        /// one wins; with no project or no match, a new empty collection is returned.
        /// </summary>
        private ObservableCollection<OCCTItem> GetSlices()
        {
            ObservableCollection<OCCTItem> slices = new ObservableCollection<OCCTItem>();
            if (BndObj.SimulationProject != null)
            {
                ObservableCollection<TypeSeporatorItem> Items = BndObj.SimulationProject.Items;
                if (Items.Count > 0 && Items != null)
                {

                    foreach (var item in Items)
                    {
                        if (item.Header.ToString() == "Cross-Sections")
                        {
                            slices = item.Items;
                        }
                    }
                }
            }
            return slices;
        }

        /// <summary>
        /// Update cmbo box
        /// </summary>
        private void UpdateSlicesList()
        {
            // With an empty ProjectSlices, the existing combo items are left in place and only the
            // selected index is reapplied.
            if (ProjectSlices.Count > 0)
            {
                SlicesComboBox.Items.Clear();
                foreach (OCCTItem slices in ProjectSlices)
                {
                    ComboBoxItem selectedItem = new ComboBoxItem
                    {
                        Content = slices.Header.ToString()
                    };
                    SlicesComboBox.Items.Add(selectedItem);
                }
            }
            
            // Items.Clear drops the selection, so the saved index is set again after the list is
            // rebuilt.
            SlicesComboBox.SelectedIndex = SelectedSliceIndex;
        }

        /// <summary>
        /// Returns true when the selected slice can supply a username through
        /// GetOrSetUsernameFromFile. Otherwise it shows a warning and returns false, so callers
        /// stop before any upload or fetch. The check queries BndObj.SelectedSimulationSlice.
        /// </summary>
        public bool CheckUsername(SimulationSliceViewModel SelectedSlice)
        {
            if (!BndObj.SelectedSimulationSlice.GetOrSetUsernameFromFile())
            {
                DisplayMessage("Please set a username before starting the simulation.", "Username not set",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The button label doubles as the run state: "Start" launches a run and "Stop" hands off
        /// to HandleStopRequest. The transitional labels "Preparing" and "Uploading" match neither
        /// branch, so a click during those phases does nothing.
        /// </summary>
        private void SimulationStartStop_Click(object sender, RoutedEventArgs e)
        {
            if (BndObj.SelectedSimulationSlice != null)
            {
                // Pull this object
                string startStopContent = BndObj.SelectedSimulationSlice.StartStop_Content;
                var simSliceVM = BndObj.SelectedSimulationSlice;

                if (startStopContent == "Start")
                {
                    // check if username exists 
                    if (!CheckUsername(BndObj.SelectedSimulationSlice))
                    {
                        return;
                    }
                    /// check if there is an existing file
                    if (BndObj.SelectedSimulationSlice.CheckInputExists())
                    {
                        // prompt to keep or overwrite existing input ?
                        MessageBoxResult result = DisplayMessage("Do you want to generate a new input from a current cross-section (otherwise, the existing is used)?", 
                            "Simulation input already exists", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {                           
                            // Every path that starts a run first clears the results content, the
                            // results folder, the log files and the plot, so output from an
                            // earlier run is not shown next to the new one.
                            BndObj.SelectedSimulationSlice.ClearResultsContent();
                            BndObj.SelectedSimulationSlice.DeleteResultsDIR();
                            BndObj.SelectedSimulationSlice.CleanLogFiles();
                            this.SimulationPlot.Plot.Clear();
                            this.SimulationPlot.Refresh();
                            GenerateAndUploadInput();
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            BndObj.SelectedSimulationSlice.ClearResultsContent();
                            BndObj.SelectedSimulationSlice.DeleteResultsDIR();
                            BndObj.SelectedSimulationSlice.CleanLogFiles();
                            this.SimulationPlot.Plot.Clear();
                            this.SimulationPlot.Refresh();
                            // call upload method
                            var uploadStatus = BndObj.SelectedSimulationSlice.UploadInput();
                            if (uploadStatus)
                            {
                                BndObj.SelectedSimulationSlice.StartStop_Content = "Stop";
                                BndObj.SelectedSimulationSlice.StartStop_Loading = "True";
                            }
                        }
                    }
                    else
                    {
                        BndObj.SelectedSimulationSlice.ClearResultsContent();
                        BndObj.SelectedSimulationSlice.DeleteResultsDIR();
                        BndObj.SelectedSimulationSlice.CleanLogFiles();
                        this.SimulationPlot.Plot.Clear();
                        this.SimulationPlot.Refresh();
                        GenerateAndUploadInput();
                    }

                    //Enable the fetch_results button
                    BndObj.SelectedSimulationSlice.Fetch_IsEnabled = "True";

                }              
                else if (startStopContent == "Stop")
                {
                    // Stopping is handled entirely by the slice view model.
                    BndObj.SelectedSimulationSlice.HandleStopRequest();
                }
                
            }
        }

        /// <summary>
        /// Plots when SimulationFolder exists and contains files, clears the plot when the folder
        /// is empty or any exception is thrown, and leaves the plot as it is when the folder does
        /// not exist.
        /// </summary>
        private void DisplayResults()
        {
            try
            {
                // Check if the directory exists before proceeding
                if (System.IO.Directory.Exists(BndObj.SelectedSimulationSlice.SimulationFolder))
                {
                    // If files exist in the directory, clear and plot the results
                    if (System.IO.Directory.GetFiles(BndObj.SelectedSimulationSlice.SimulationFolder).Length > 0)
                    {
                        BndObj.SelectedSimulationSlice.DisplayResults(SimulationPlot);
                    }
                    else
                    {
                        // If no files exist, just clear the plot
                        SimulationPlot.Plot.Clear();
                        SimulationPlot.Refresh();
                    }
                }
            }
            catch (Exception)
            {
                SimulationPlot.Plot.Clear();
                SimulationPlot.Refresh();
            }
        }

        /// <summary>
        /// Fetching runs in two stages. The first worker downloads once, and its completion handler
        /// then reads the batch job status. If that status is "RUNNING", a second worker repeats
        /// download and status checks until the status changes, and then resets the buttons. In
        /// both stages a successful download is plotted; a failed one redraws local data if the
        /// folder exists, or else warns and deletes the local results.
        /// </summary>
        private void SimulationFetch_Click(object sender, RoutedEventArgs e)
        {
            SimulationSliceViewModel selectedSliceForThread;
            bool fetchStatus = false;
            string jobStatus = "";

            // Validate only for the selected slice
            if (BndObj.SelectedSimulationSlice != null)
            {
                // The slice is captured in a local so the worker lambdas keep acting on this slice
                // even if the user picks another one during the fetch.
                selectedSliceForThread = null;
                bool found = false;
                // Confirms that the selected slice is still in the project's SimulationSlices; a
                // slice that is no longer listed is not fetched.
                foreach (SimulationSliceViewModel ValidatedSlice in BndObj.SimulationProject.SimulationSlices)
                {
                    if (BndObj.SelectedSimulationSlice == ValidatedSlice)
                    {
                        found = true;
                        selectedSliceForThread = ValidatedSlice;
                    }
                }
                if (!found)
                {
                    return;
                }

                // check is username is set 
                if (!CheckUsername(BndObj.SelectedSimulationSlice))
                {
                    return;
                }

                // The status bar is reset in the first worker's completion handler, before any
                // polling stage begins.
                BndObj.SelectedSimulationSlice.SliceItem.Project.myOCCViewer.updateStatusBar("Fetching");
                // start a bw progress
                BackgroundWorker resultsRetrieval = new BackgroundWorker();
                resultsRetrieval.DoWork += (objs, doWorkE) =>
                {
                    // Call your fetch method, which now returns the status
                    fetchStatus = selectedSliceForThread.GetResults();
                };
                resultsRetrieval.RunWorkerCompleted += (obj, runWorkerCE) =>
                {
                    // Signal the main thread that the operation is complete
                    selectedSliceForThread.SliceItem.Project.myOCCViewer.resetStatusBar();

                    // For example, a status of "RUNNING" starts the polling worker below, while
                    // any other value, including an empty string, skips it and only this single
                    // download is shown.
                    jobStatus = selectedSliceForThread.GetBatchJobStatus();

                    if (jobStatus == "RUNNING" && jobStatus != "")
                    {
                        // During polling, Fetch is disabled and Start/Stop shows "Stop" with its
                        // loading flag, so a click on that button goes to HandleStopRequest.
                        selectedSliceForThread.Fetch_Content = "Fetching";
                        selectedSliceForThread.Fetch_IsEnabled = "False";
                        selectedSliceForThread.StartStop_Content = "Stop";
                        selectedSliceForThread.StartStop_Loading = "True";

                        // start a bw progress
                        BackgroundWorker resultsRetrieval2 = new BackgroundWorker();
                        resultsRetrieval2.DoWork += (objs, doWorkE) =>
                        {
                            // wait until job status is completed
                            while (jobStatus == "RUNNING")
                            {
                                fetchStatus = selectedSliceForThread.GetResults();

                                // Dispatcher.Invoke blocks this worker until the UI thread has
                                // finished drawing or the user has closed a message box, so an
                                // open warning pauses polling.
                                Dispatcher.Invoke(() =>
                                {
                                    if (fetchStatus)
                                    {
                                        //Display Simulation Results
                                        try
                                        {
                                            // Check if the directory exists before proceeding
                                            if (Directory.Exists(selectedSliceForThread.SimulationFolder))
                                            {
                                                // If files exist in the directory, clear and plot the results
                                                if (Directory.GetFiles(selectedSliceForThread.SimulationFolder).Length > 0)
                                                {
                                                    selectedSliceForThread.DisplayResults(SimulationPlot);
                                                }
                                                else
                                                {
                                                    // If no files exist, just clear the plot
                                                    SimulationPlot.Plot.Clear();
                                                    SimulationPlot.Refresh();
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            SimulationPlot.Plot.Clear();
                                            SimulationPlot.Refresh();
                                        }
                                    }
                                    else
                                    {
                                        if (Directory.Exists(selectedSliceForThread.SimulationFolder))
                                        {
                                            ShowSimulationData();
                                        }
                                        else
                                        {
                                            // While the job stays "RUNNING", this warning appears
                                            // on every pass whose download fails while no local
                                            // folder exists.
                                            DisplayMessage("Could not download simulation results and/or logs.", "Simulation data is not ready",
                                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                            selectedSliceForThread.ClearResultsContent();
                                            selectedSliceForThread.DeleteResultsDIR();
                                        }
                                    }
                                });

                                jobStatus = selectedSliceForThread.GetBatchJobStatus();
                            }
                        };
                        // Runs once polling ends: the labels return to "Start" and "Fetch
                        // results", Fetch is enabled again and local data is redrawn; any
                        // exception raised here is caught and ignored.
                        resultsRetrieval2.RunWorkerCompleted += (obj2, runWorkerCE2) =>
                        {
                            try
                            {
                                selectedSliceForThread.StartStop_Content = "Start";
                                selectedSliceForThread.StartStop_Loading = "False";
                                selectedSliceForThread.Fetch_Content = "Fetch results";
                                selectedSliceForThread.Fetch_IsEnabled = "True";

                                if (Directory.Exists(selectedSliceForThread.SimulationFolder))
                                {
                                    ShowSimulationData();
                                }
                            }
                            catch (Exception)
                            {

                            }

                        };
                        resultsRetrieval2.RunWorkerAsync();
                    }

                    // Runs straight after the polling worker is started, not after it finishes, so
                    // the first download is shown at once whatever the job status.
                    if (fetchStatus)
                    {
                        //Display Simulation Results
                        try
                        {
                            // Check if the directory exists before proceeding
                            if (Directory.Exists(selectedSliceForThread.SimulationFolder))
                            {
                                // If files exist in the directory, clear and plot the results
                                if (Directory.GetFiles(selectedSliceForThread.SimulationFolder).Length > 0)
                                {
                                    selectedSliceForThread.DisplayResults(SimulationPlot);
                                }
                                else
                                {
                                    // If no files exist, just clear the plot
                                    SimulationPlot.Plot.Clear();
                                    SimulationPlot.Refresh();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            SimulationPlot.Plot.Clear();
                            SimulationPlot.Refresh();
                        }
                    }
                    else
                    {
                        if (Directory.Exists(selectedSliceForThread.SimulationFolder))
                        {
                            ShowSimulationData();
                        }
                        else
                        {
                            DisplayMessage("Could not download simulation results and/or logs.", "Simulation data is not ready", 
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            selectedSliceForThread.ClearResultsContent();
                            selectedSliceForThread.DeleteResultsDIR();
                        }
                    }
                };
                // Start main background thread for related cross-section
                resultsRetrieval.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Refreshes BndObj from DataContext. When ProjectSlices is non-empty, it clears
        /// SlicesComboBox.ItemsSource and binds the sender to the project's SimulationSlices, so
        /// slices added after the view loaded appear. In both branches the simulation controls are
        /// hidden until a slice is picked again.
        /// </summary>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            if (this.DataContext != null)
            {
                BndObj = (this.DataContext as SimulationItemViewModel);

                if (BndObj != null)
                {
                    // Call a method to update the list of cross-sections, in case any changes were made from when the view was instantiated
                    if (ProjectSlices.Count > 0)
                    {
                        this.BndObj.ShowSimulationControls = "Hidden";
                        var Slices = this.BndObj.SimulationProject.SimulationSlices;
                        // Setting ItemsSource to null first makes the combo box rebuild its items
                        // even when the same collection instance is assigned again.
                        SlicesComboBox.ItemsSource = null;
                        ((ComboBox)sender).ItemsSource = BndObj.SimulationProject.SimulationSlices;
                    }
                    else
                    {
                        this.BndObj.ShowSimulationControls = "Hidden";
                    }
                }
            }
        }

        /// <summary>
        /// Captures the tab's view model and its project's Slices collection, and records the combo
        /// box's current index as SelectedSliceIndex.
        /// </summary>
        private void SimulationViewControls_Loaded(object sender, RoutedEventArgs e)
        {
            var dataContext = this.DataContext;
            if (this.DataContext != null)
            {
                BndObj = (this.DataContext as SimulationItemViewModel);

                ProjectSlices = BndObj.SimulationProject.Slices;
                var title = BndObj.Title;
                var currentHeader = BndObj.SimulationProject.Header.ToString();

                //Display last index
                int currIndex = SlicesComboBox.SelectedIndex;
                SelectedSliceIndex = currIndex;
            }
            
        }

        private void LastSelectedSectionItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Each selection stores the chosen slice on BndObj and shows the simulation controls only
        /// when a slice is chosen. It also keeps both index copies in step and redraws that slice's
        /// existing data.
        /// </summary>
        private void SlicesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null)
            {
                // A direct cast: once OnDropDownOpened has bound SimulationSlices, the items are
                // SimulationSliceViewModel, and a null SelectedItem casts to null.
                BndObj.SelectedSimulationSlice = (SimulationSliceViewModel)SlicesComboBox.SelectedItem;

                if (BndObj.SelectedSimulationSlice != null)
                {
                    BndObj.ShowSimulationControls = "Visible";
                }
                else
                {
                    BndObj.ShowSimulationControls = "Hidden";
                }
                BndObj.SelectedSliceIndex = SlicesComboBox.SelectedIndex;
                SelectedSliceIndex = SlicesComboBox.SelectedIndex;

                // With no slice selected, ShowSimulationData throws inside its try block and
                // clears the plot.
                ShowSimulationData();
            }
        }

        /// <summary>
        /// Lets the user point the selected slice at a local folder and immediately plots what it
        /// holds; cancelling the dialog changes nothing.
        /// </summary>
        private void SetSimulationFolder_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog()) 
            { 
                // Show the dialog and get result
                System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Get the selected folder path
                    string selectedPath = folderBrowserDialog.SelectedPath;

                    // Set the selected folder path to the SimulationFolder property
                    BndObj.SelectedSimulationSlice.SimulationFolder = selectedPath;

                    // Show the generated simulation data
                    ShowSimulationData();
                }

            }
        }

        /// <summary>
        /// Reads the selected slice's SimulationFolder. If it has files, the slice's DisplayResults
        /// draws into SimulationPlot. If it is empty, or any exception occurs (including no slice
        /// being selected), the plot is cleared. If it does not exist, the plot is left unchanged.
        /// </summary>
        private void ShowSimulationData()
        {
            try
            {
                // Check if the directory exists before proceeding
                if (Directory.Exists(BndObj.SelectedSimulationSlice.SimulationFolder))
                {
                    // If files exist in the directory, clear and plot the results
                    if (Directory.GetFiles(BndObj.SelectedSimulationSlice.SimulationFolder).Length > 0)
                    {
                        BndObj.SelectedSimulationSlice.DisplayResults(SimulationPlot);
                    }
                    else
                    {
                        // If no files exist, just clear the plot
                        SimulationPlot.Plot.Clear();
                        SimulationPlot.Refresh();
                    }
                }
            }
            catch (Exception)
            {
                SimulationPlot.Plot.Clear();
                SimulationPlot.Refresh();
            }
        }

        private void DisplaySimulationOutput_Click(object sender, RoutedEventArgs e)
        {
            // Show the generated simulation data
            ShowSimulationData();
        }

        /// <summary>
        /// Wraps MessageBox.Show and returns the button the user pressed; the Start handler uses
        /// this result for its Yes/No/Cancel choice.
        /// </summary>
        public MessageBoxResult DisplayMessage(string message, string title, MessageBoxButton buttons, MessageBoxImage icon)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show(message, title, buttons, icon);
            return result;
        }

        /// <summary>
        /// Only input generation runs on the worker thread; cleanup and upload run in
        /// RunWorkerCompleted on the UI thread. On success the label goes "Preparing", then
        /// "Uploading", then "Stop". If generation or upload fails, it returns to "Start" with a
        /// warning.
        /// </summary>
        public void GenerateAndUploadInput()
        {
            bool uploadStatus = false;
            bool inputGenerated = false;

            BndObj.SelectedSimulationSlice.StartStop_Content = "Preparing";
            BndObj.SelectedSimulationSlice.StartStop_Loading = "True";

            // start a bw progress
            BackgroundWorker resultsRetrieval = new BackgroundWorker();
            resultsRetrieval.DoWork += (objs, doWorkE) =>
            {
                // Call the method that handles input generation
                inputGenerated = BndObj.SelectedSimulationSlice.GenerateInput();
            };
            resultsRetrieval.RunWorkerCompleted += (obj, runWorkerCE) =>
            {
                if (inputGenerated)
                {
                    // Results are cleared again once the new input exists and before it is
                    // uploaded.
                    BndObj.SelectedSimulationSlice.ClearResultsContent();
                    BndObj.SelectedSimulationSlice.DeleteResultsDIR();

                    BndObj.SelectedSimulationSlice.StartStop_Content = "Uploading";

                    // The label changes to "Uploading" just above, but this upload runs
                    // synchronously on the UI thread, so the window stays busy until it returns.
                    uploadStatus = BndObj.SelectedSimulationSlice.UploadInput();
                    if (uploadStatus)
                    {
                        BndObj.SelectedSimulationSlice.StartStop_Content = "Stop";
                        BndObj.SelectedSimulationSlice.StartStop_Loading = "True";
                    }
                    else
                    {
                        DisplayMessage("Could not upload the simulation input to AWS.", "Simulation input", 
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        BndObj.SelectedSimulationSlice.StartStop_Content = "Start";
                        BndObj.SelectedSimulationSlice.StartStop_Loading = "False";
                    }
                }
                else
                {
                    DisplayMessage("Could not generate input file.", "Input file generation failed", 
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    BndObj.SelectedSimulationSlice.StartStop_Content = "Start";
                    BndObj.SelectedSimulationSlice.StartStop_Loading = "False";
                    inputGenerated = false;
                }
            };
            // Start main background thread for related cross-section
            resultsRetrieval.RunWorkerAsync();
            
        }


    }
}
