/*
 * Hosts open projects as WPF tabs and keeps each one paired with a simulation tab in the
 * application's view model. A new or opened project gets an OCCViewer, wrapped in a
 * WindowsFormsHost, as its tab content. It is added to the Items collection that the tab control
 * shows, then marked selected while the other projects are cleared. Removal acts on the selected
 * project and drops its simulation tab by matching titles. Selection state, the simulation tab
 * list and the Explorer reference passed to each Project all come from ViewModel, which the
 * constructor sets.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using log4net;

using ObleNor.Annotations;

namespace ObleNor {
  public class Explorer : TabControl, INotifyPropertyChanged {
    /// <summary>
    /// Backing field for Items, the collection the tab control displays through ItemsSource.
    /// </summary>
    private ObservableCollection<Project> lv;
    public static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    /// <summary>
    /// Logs the property name at debug level, then notifies listeners with this control as the
    /// sender.
    /// </summary>
    protected void RaisePropertyChanged([NotNull] string thePropertyName) {

      if (PropertyChanged != null) {
        log.Debug($"Raise Change event for: {thePropertyName}");
        PropertyChanged(this, new PropertyChangedEventArgs(thePropertyName));
      }

    }

    public Explorer(ApplicationViewModel app) {
      Items = new ObservableCollection<Project>();
      // Items hides the TabControl's own Items, so the tabs are shown through ItemsSource.
      ItemsSource = Items;
      log.Debug($"Constructed: Explorer");
      ViewModel = app;
    }

    /// <summary>
    /// Appends to the end of Items, so the tab appears last; it does not change which project is
    /// selected.
    /// </summary>
    public void addProject(Project aTab) {
      Items.Add(aTab);
      log.Debug($"Added Tab: {aTab.Header}");
    }

    /// <summary>
    /// Both the project and its title come from GetSelected, so this throws when there are no
    /// projects.
    /// </summary>
    public void RemoveProject() {
      Project t     = GetSelected();
      string  title = (string)GetSelected().Header;

      // Remove Simulation tab
      ObservableCollection<SimulationItemViewModel> simTabs =
        ViewModel.SimulationViewModel.SimulationTabs;
      // A simulation tab is paired with its project only by Title matching Header text. If several
      // titles match, the last one is removed; if none does, none is.
      int removeIndex = -1;
      int ind         = 0;
      foreach (SimulationItemViewModel s in simTabs) {
        if (s.Title.ToString().Equals(t.Header.ToString())) {
          removeIndex = ind;
        }

        ind++;
      }

      if (removeIndex >= 0) {
        ViewModel.SimulationViewModel.SimulationTabs.RemoveAt(removeIndex);
      }

      Items.Remove(t);
      log.Debug($"Removed Tab: {title}");
    }

    /// <summary>
    /// Returns the first project whose IsSelected is true, or else the first item, so any non-empty
    /// list yields a project; an empty list throws.
    /// </summary>
    public Project GetSelected() {
      if (Items.Count > 0) {
        foreach (Project h in Items) {
          if (h.IsSelected) {
            log.Debug($"Selected {h.Header}");
            return h;
          }
        }

        return Items[0];
      }
      else {
        throw new Exception("No Tab selected");
      }
    }

    public ApplicationViewModel ViewModel { get; }

    public ObservableCollection<Project> Items {
      get => lv;
      set {
        if (Equals(lv, value)) {
          return;
        }

        lv = value;
        RaisePropertyChanged("Items");
      }
    }

    #region NewProject

    /// <summary>
    /// Only ever increases, so default names keep counting even after removals: after three
    /// NewProject calls and one removal, the next name is "Project 4".
    /// </summary>
    private int myDocumentCounter;

    public void NewProject() {
      myDocumentCounter++;

      CreateProject("Project " + myDocumentCounter);
    }

    /// <summary>
    /// Sets the new project as last selected, last selected project and selected project, and gives
    /// it a fresh simulation tab that becomes the only selected one.
    /// </summary>
    private Project CreateProject(string name) {
      // AddNewTabPage
      // make user control to hold Win32 control as well:
      WindowsFormsHost childHost = new WindowsFormsHost();
      OCCViewer        uc        = new OCCViewer(ViewModel, name, "");
      uc.Show();
      childHost.Child = uc;

      // Create a new item for explorer as well
      Project newProject = new Project(ViewModel.Explorer, uc.View, uc) {
                                                                           Content = childHost,
                                                                           Header  = name
                                                                         };
      ViewModel.SelectionViewModel.LastSelectedItem    = newProject;
      ViewModel.SelectionViewModel.LastSelectedProject = newProject;
      ViewModel.Explorer.addProject(newProject);

      newProject.IsSelected                        = true;
      ViewModel.SelectionViewModel.SelectedProject = newProject;

      // Simulation tab - create
      SimulationItemViewModel simulationTab = new SimulationItemViewModel(newProject);
      ViewModel.SimulationViewModel.SimulationTabs.Add(simulationTab);
      // Clears the flag on the previously selected simulation tab so that only the new tab is
      // marked selected.
      SimulationItemViewModel tabSelected = ViewModel.SimulationViewModel.SimulationTabSelected;
      if (tabSelected != null) {
        tabSelected.IsSelected = false;
      }

      simulationTab.IsSelected                               = true;
      ViewModel.SimulationViewModel.SimulationTabSelected    = simulationTab;
      // The project holds the shared simulation tab list, not a copy of it.
      newProject.SimulationTabs                              = ViewModel.SimulationViewModel.SimulationTabs;
      ViewModel.SimulationViewModel.IsEnabled                = true;

      // Unselect all existing projects
      UnselectProjectsAndSetNew(newProject);

      return newProject;
    }

    /// <summary>
    /// Unlike CreateProject, adds no simulation tab and leaves LastSelectedProject and
    /// SelectedProject unchanged; wireframes are loaded only after the tab is added and selected.
    /// </summary>
    private Project LoadProject(string name, string ocafPath) {
      // AddNewTabPage
      // make user control to hold Win32 control as well:
      WindowsFormsHost childHost = new WindowsFormsHost();
      OCCViewer        uc        = new OCCViewer(ViewModel, name, ocafPath);
      uc.Show();
      childHost.Child = uc;

      // Create a new item for explorer as well
      Project theProject = new Project(ViewModel.Explorer, uc.View, uc) {
                                                                          Content = childHost,
                                                                          IsSelected = true,
                                                                          Header  = name
                                                                        };
      ViewModel.SelectionViewModel.LastSelectedItem = theProject;
      ViewModel.Explorer.addProject(theProject);

      ViewModel.SimulationViewModel.IsEnabled = true;

      // Unselect all existing projects
      UnselectProjectsAndSetNew(theProject);

      // Load OCAF to empty new project.
      theProject.LoadWireFrames(ViewModel);

      return theProject;
    }

    public void OpenProject() {
      System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
      const string   d   = "CBF Files (*.cbf)|*.cbf; ";
      // Each filter entry pairs display text with a pattern, separated by "|", which gives two
      // choices: .cbf files and all files.
      dlg.Filter = d + "|All files (*.*)|*.*";

      // Set filter for file extension
      dlg.FileOk += (a, b) => {
                           // Loading runs inside FileOk, before ShowDialog returns. The tab name
                           // is the file name with ".cbf" removed, e.g. "bracket.cbf" becomes
                           // "bracket"; Replace strips every occurrence, not only the extension.
                           if (!b.Cancel) {
                             System.Windows.Forms.OpenFileDialog open1 = a as System.Windows.Forms.OpenFileDialog;
                             string ocafFilePath1 = open1.FileName;
                             LoadProject(open1.SafeFileName.Replace(".cbf", ""),
                                         ocafFilePath1);
                           }
                         };

      dlg.ShowDialog();
    }
    
    /// <summary>
    /// Copies the projects, clears Items and adds them back in the same order, raising
    /// collection-change notifications so the bound tabs show the new selection states.
    /// </summary>
    private void UnselectProjectsAndSetNew(Project aNewTab) {
      Project[] theProjects = new Project[Items.Count];
      Items.CopyTo(theProjects, 0);
      Items.Clear();
      foreach (Project p in theProjects) {

        p.IsSelected = false;
        // Matching is by header text, so every project sharing the new project's name ends up
        // selected.
        if (p.Header.ToString() == aNewTab.Header.ToString()) {
          p.IsSelected = true;
        }
        Items.Add(p);

      }


    }

    #endregion // NewProject
  }
}
