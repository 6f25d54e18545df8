/*
 * Keeps the explorer tree's selection in step with the view models and each project's viewer. When
 * the control loads, it takes its Explorer from the DataContext and hooks a SelectedItemChanged
 * handler. That handler toggles the TreeView's non-public IsSelectionChangeActive property by
 * reflection, so that Shift-clicks can leave several items selected, and each project's
 * SelectedItems collection records which items are picked. partTree_Selected reacts to the node
 * now selected: it records LastSelectedItem, clears an earlier section selection and notifies the
 * project's viewer through SelectionChanged. Both handlers choose a branch by comparing runtime
 * type names as strings, not by type tests.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for explorerView.xaml
    /// </summary>
    public partial class ExplorerView
    {
        /// <summary>
        /// The logger is static so that the static multi-selection handler can use it as well as
        /// the instance handlers.
        /// </summary>
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Taken from the DataContext in UserControl_Loaded. It stays null if the DataContext was
        /// null at load time, and partTree_Selected and partTree_Unselected dereference it without
        /// a check.
        /// </summary>
        public Explorer BndObj;


        /// <summary>
        /// Resolved once through reflection. It is null if TreeView has no such non-public instance
        /// property, and in that case AllowMultiSelection returns without hooking anything.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty =

            typeof(TreeView).GetProperty(
                "IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);


        public ExplorerView()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                BndObj = this.DataContext as Explorer;
            }
            else
            {
                log.Debug("Cant Load as ExplorerViewModel");
            }

            // Runs whether or not a DataContext was found, because the selection hook works only
            // on the tree and its items, not on BndObj.
            AllowMultiSelection(partTree);
        }

        /// <summary>
        /// This Code allows to select more than one tree view item
        /// </summary>
        /// <param name="partTree">Part tree.</param>
        public static async void AllowMultiSelection(TreeView partTree)
        {
            // Without the reflected property, the Shift branches could not set it, so no handler
            // is attached at all.
            if (IsSelectionChangeActiveProperty == null) return;

            // The lambda captures partTree, so the same tree is read and written on every
            // selection change.
            partTree.SelectedItemChanged +=
             new RoutedPropertyChangedEventHandler<object>((sender, e) =>
             {
                 // itemList will be the live SelectedItems collection of the chosen item's
                 // project.
                 ObservableCollection<OCCTItem> itemList = null;
                 // selectedList is a snapshot of itemList taken before the collection is cleared
                 // or changed, so loops over it stay valid while itemList is modified.
                 List<OCCTItem> selectedList = null;
                 // A null NewValue means the selection was cleared; nothing is updated or logged.
                 if (e.NewValue == null) return;
                 log.Debug("SelectedItemChanged: New Item: " + e.NewValue.GetType().Name);
                 log.Debug("SelectedItemChanged " + partTree.SelectedItem.GetType().Name);
                 // The match is on the exact class name, so an item whose runtime class has
                 // another name falls to default and changes nothing.
                 switch (e.NewValue.GetType().Name)
                 {
                     // Picking a project empties that project's SelectedItems, dropping any
                     // multi-selection. The checks that follow then unmark the previous item,
                     // according to its type.
                     case "Project":
                         itemList = (partTree.SelectedItem as Project).SelectedItems;
                         selectedList = (itemList.ToList());
                         itemList.Clear();

                         // With no previous item there is nothing to unmark.
                         if (e.OldValue == null)
                         {
                             break;
                         }

                         // A previous shape has its own project's list cleared, which may belong
                         // to a different project than the one now picked.
                         if (e.OldValue.GetType().Name.Equals("ShapeItem"))
                         {
                             (((e.OldValue as ShapeItem).Project) as Project).SelectedItems.Clear();
                             (e.OldValue as OCCTItem).IsSelected = false;
                         }
                         // BaseType.Name matches only classes that derive directly from a class
                         // named TabItem. A deeper subclass skips every branch that tests for
                         // TabItem.
                         if (e.OldValue.GetType().BaseType.Name.Equals("TabItem") && e.NewValue.GetType().BaseType.Name.Equals("TabItem"))
                         {
                             ((TabItem)e.OldValue).IsSelected = false;
                             ((TabItem)e.NewValue).IsSelected = true;
                         }
                         // Each of these checks pairs one kind of old item with a TabItem-derived
                         // new item: it unmarks the old item and marks the new one. For shapes and
                         // section items, it also empties the old item's project selection list.
                         if (e.OldValue.GetType().Name.Equals("ShapeItem") && e.NewValue.GetType().BaseType.Name.Equals("TabItem"))
                         {
                             (((e.OldValue as ShapeItem).Project) as Project).SelectedItems.Clear();
                             ((ShapeItem)e.OldValue).IsSelected = false;
                             ((TabItem)e.NewValue).IsSelected = true;
                         }
                         if (e.OldValue.GetType().Name.Equals("TypeSeporatorItem") && e.NewValue.GetType().BaseType.Name.Equals("TabItem"))
                         {
                             ((TypeSeporatorItem)e.OldValue).IsSelected = false;
                             ((TabItem)e.NewValue).IsSelected = true;
                         }
                         if (e.OldValue.GetType().Name.Equals("SectionItem") && e.NewValue.GetType().BaseType.Name.Equals("TabItem"))
                         {
                             ((((e.OldValue as SectionItem).Project)) as Project).SelectedItems.Clear();
                             ((ViewModel.Application.Explorer.SectionItem)e.OldValue).IsSelected = false;
                             ((TabItem)e.NewValue).IsSelected = true;
                         }
                         if (e.OldValue.GetType().Name.Equals("SectionPart") && e.NewValue.GetType().BaseType.Name.Equals("TabItem"))
                         {
                             ((SectionPart)e.OldValue).IsSelected = false;
                             ((TabItem)e.NewValue).IsSelected = true;
                         }
                         break;
                     // A separator group is always marked selected. The previous item is unmarked
                     // unless there was none or it was a project node.
                     case "TypeSeporatorItem":

                         (partTree.SelectedItem as TypeSeporatorItem).IsSelected = true;

                         if (e.OldValue == null)
                         {
                             break;
                         }
                         // A previous project node keeps its IsSelected state here.
                         if (e.OldValue.GetType().Name == "Project")
                         {
                             break;
                         }
                         (e.OldValue as OCCTItem).IsSelected = false;

                         break;
                     // Section items, section parts and shapes share one pattern: snapshot the
                     // project's list, keep or drop earlier items depending on Shift, then toggle
                     // the new item in the list.
                     case "SectionItem":

                         SectionItem SeItem = (SectionItem)e.NewValue;
                         itemList = SeItem.Project.SelectedItems;
                         selectedList = (itemList.ToList());

                         log.Debug("ExplorerViewSelected: " + SeItem.ObjectType.ToString());
                         log.Debug("Selected: " + SeItem.Name);
                         if (itemList == null)
                         {
                             itemList = SeItem.Project.SelectedItems;
                         }
                         // With Shift held, every snapshot item is re-marked as selected while
                         // IsSelectionChangeActive is forced to true. The saved value is put back
                         // afterwards, so the tree's own flag ends as it began.
                         if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                         {
                             var AIsSelect = IsSelectionChangeActiveProperty.GetValue(partTree, null);
                             IsSelectionChangeActiveProperty.SetValue(partTree, true, null);

                             selectedList.ForEach(Aitem => { Aitem.IsSelected = true; });
                             IsSelectionChangeActiveProperty.SetValue(partTree, AIsSelect, null);
                         }
                         else
                         {
                             // Without Shift, each snapshot item stays selected only if it is the
                             // new item. The list is then emptied, so the new item is always added
                             // below.
                             selectedList.ForEach(Aitem => { log.Debug(Aitem.Name + " is selected" + (Aitem==SeItem).ToString()); Aitem.IsSelected = (Aitem == SeItem); });
                             itemList.Clear();
                         }

                         // Toggle example: Shift is held, the list is [A, B] and B is clicked. B
                         // is already in the list, so it is unmarked and removed, leaving [A].
                         // Clicking a new item C instead gives [A, B, C].
                         if (!itemList.Contains(SeItem))
                         {
                             (SeItem).IsSelected = true;
                             itemList.Add(SeItem);
                         }
                         else
                         {
                             (SeItem).IsSelected = false;
                             itemList.Remove(SeItem);
                         }
                         // After the toggle, the viewer gets one of two codes depending on
                         // IsChecked. When IsChecked is null, neither call is made.
                         if (SeItem.IsChecked == true)
                             SeItem.Project.myOCCViewer.SelectionChanged(11);
                         else if (SeItem.IsChecked == false)
                             SeItem.Project.myOCCViewer.SelectionChanged(12);


                         break;
                     // Follows the section item pattern, but no viewer notification is sent from
                     // this branch.
                     case "SectionPart":


                         SectionPart SePart = (SectionPart)e.NewValue;
                         itemList = SePart.Project.SelectedItems;
                         selectedList = (itemList.ToList());

                         log.Debug("ExplorerViewSelected: " + SePart.ObjectType.ToString());
                         log.Debug("Selected: " + SePart.Name);
                         if (itemList == null)
                         {
                             itemList = SePart.Project.SelectedItems;
                         }
                         if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                         {
                             var AIsSelect = IsSelectionChangeActiveProperty.GetValue(partTree, null);
                             IsSelectionChangeActiveProperty.SetValue(partTree, true, null);

                             selectedList.ForEach(Aitem => { Aitem.IsSelected = true; });
                             IsSelectionChangeActiveProperty.SetValue(partTree, AIsSelect, null);
                         }
                         else
                         {
                             // Without Shift, the snapshot entries are only logged, not unmarked,
                             // before the list is emptied.
                             selectedList.ForEach(Aitem => { log.Debug(Aitem.Name + " is selected" + (Aitem == SePart).ToString()); });
                             itemList.Clear();
                         }

                         if (!itemList.Contains(SePart))
                         {
                             (SePart).IsSelected = true;
                             itemList.Add(SePart);
                         }
                         else
                         {
                             (SePart).IsSelected = false;
                             itemList.Remove(SePart);
                         }

                         break;
                     // Before the shape joins the selection, any overlays drawn for a previously
                     // selected section are removed from the view.
                     case "ShapeItem":

                         ShapeItem ShItem = (ShapeItem)e.NewValue;
                         itemList = ShItem.Project.SelectedItems;
                         selectedList = (itemList.ToList());

                         // A previous section item is unmarked, and its own View hides the slice
                         // background and erases crest and intersection points. The new shape is
                         // then marked.
                         if (e.OldValue != null && e.OldValue.GetType().Name.Equals("SectionItem"))
                         {
                             SectionItem tempSectionItem = (e.OldValue as SectionItem) as SectionItem;
                             tempSectionItem.IsSelected = false;
                             tempSectionItem.View.HideSliceBackground();
                             tempSectionItem.View.EraseCrestPoints();
                             tempSectionItem.View.EraseIntersectionPoints();
                             ((ShapeItem)e.NewValue).IsSelected = true;
                         }
                         else if (e.OldValue != null && e.OldValue.GetType().Name.Equals("SectionPart"))
                         {
                             // A previous section part reaches the view through its parent's
                             // project, where crest points are erased and the slice background is
                             // hidden. Intersection points are not touched in this branch.
                             SectionPart tempSectionPart = (e.OldValue as SectionPart);
                             tempSectionPart.Parent.Project.View.EraseCrestPoints();
                             tempSectionPart.Parent.Project.View.HideSliceBackground();
                             tempSectionPart.IsSelected = false;
                             ((ShapeItem)e.NewValue).IsSelected = true;
                         }
                         else if (e.OldValue != null && e.OldValue.GetType().Name.Equals("ShapeItem"))
                         {
                             ((ShapeItem)e.OldValue).IsSelected = false;
                         }

                         log.Debug("ExplorerViewSelected: " + ShItem.Name);
                         log.Debug("Selected: " + ShItem.Name);
                         if (itemList == null)
                         {
                             itemList = ShItem.Project.SelectedItems;
                         }
                         // Same Shift handling as for section items, using the shape's project
                         // list.
                         if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                         {
                             var AIsSelect = IsSelectionChangeActiveProperty.GetValue(partTree, null);
                             IsSelectionChangeActiveProperty.SetValue(partTree, true, null);

                             selectedList.ForEach(Aitem => { Aitem.IsSelected = true; });
                             IsSelectionChangeActiveProperty.SetValue(partTree, AIsSelect, null);
                         }
                         else
                         {
                             selectedList.ForEach(Aitem => { log.Debug(Aitem.Name + " is selected" + (Aitem==ShItem).ToString());  Aitem.IsSelected = (Aitem == ShItem); });
                             itemList.Clear();
                         }

                         // Same toggle as above. Without Shift the list was just emptied, so the
                         // shape always ends up selected and as the only entry.
                         if (!itemList.Contains(ShItem))
                         {
                             (ShItem).IsSelected = true;
                             itemList.Add(ShItem);
                         }
                         else
                         {
                             (ShItem).IsSelected = false;
                             itemList.Remove(ShItem);
                         }
                         break;
                     default:
                         break;

                 }
                 // selectedList is still null for separator, default and project-less paths, so
                 // those produce no summary. For example, the log line reads "Selected Items: [ A(
                 // True )B( False ) ]", with no separator between entries.
                 if (selectedList != null)
                 {
                     string tempString = $"Selected Items: [ ";
                     foreach (var item in selectedList)
                     {
                         tempString += $"{item.Name}( {item.IsSelected.ToString()} )";
                     }
                     log.Debug(tempString+" ]");
                 }
             });
        }

        /// <summary>
        /// Reacts to the node that is now selected, rather than to the change between two items. It
        /// updates the selection view model and notifies the viewer.
        /// </summary>
        private void partTree_Selected(object sender, RoutedEventArgs e)
        {
            log.Debug(sender);
            log.Debug(e);
            try
            {
                TreeView partTree = sender as TreeView;
                // With nothing selected, no state changes.
                if (partTree.SelectedItem != null)
                {
                    log.Debug($"TreeView Selected Item: {partTree.SelectedItem.GetType()}");
                    var testVar = partTree.SelectedItem;

                    try
                    {
                        // A project node is marked selected by hand and recorded as the last
                        // selected item. The simulation tab for the same project is then made the
                        // active tab.
                        if (testVar.GetType().Name.Equals("Project"))
                        {
                            
                            Project tempProject = (Project)testVar;
                            // Project nodes have no IsSelected binding (explorerView.xaml), so
                            // picking one selects the project, and its viewer tab, here.
                            tempProject.IsSelected = true;
                            BndObj.ViewModel.SelectionViewModel.LastSelectedItem = tempProject;
                            foreach (var simProj in BndObj.ViewModel.SimulationViewModel.SimulationTabs)
                            {
                                // Tabs are matched to the project by their header text. Every tab
                                // whose header matches is marked selected, and the last match
                                // becomes SimulationTabSelected; every other tab is unmarked.
                                if (((SimulationItemViewModel)simProj).SimulationProject.Header.ToString().Equals(tempProject.Header.ToString()))
                                {
                                    ((SimulationItemViewModel)simProj).IsSelected = true;
                                    BndObj.ViewModel.SimulationViewModel.SimulationTabSelected = (SimulationItemViewModel)simProj;
                                }
                                else
                                {
                                    ((SimulationItemViewModel)simProj).IsSelected = false;
                                }
                            }
                        }
                        else if (testVar.GetType().Name.Equals("ShapeItem"))
                        {
                            // A shape replaces any section or section part selection recorded
                            // earlier. LastSelectedItem itself is not updated for shapes.
                            var LastSelected = BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
                            if (LastSelected != null)
                            {
                                if (LastSelected.GetType().Name.Equals("SectionItem"))
                                { 
                                    (LastSelected as ViewModel.Application.Explorer.SectionItem).IsSelected = false;
                                }
                                if(LastSelected.GetType().Name.Equals("SectionPart"))
                                {
                                    (LastSelected as SectionPart).IsSelected = false;
                                }
                            }

                            ShapeItem tempShape = (ShapeItem)testVar;
                            tempShape.IsSelected = true;

                            // A checked shape triggers the parameterless SelectionChanged.
                            // Unchecked or null sends -1.
                            bool? tempIsChecked = tempShape.IsChecked;
                            if (tempIsChecked == true)
                            {
                                tempShape.Project.myOCCViewer.SelectionChanged();
                            }
                            else
                            {
                                tempShape.Project.myOCCViewer.SelectionChanged(-1);
                            }
                        }
                        else if (testVar.GetType().Name.Equals("SectionPart"))
                        {
                            // A section part becomes the last selected item. The viewer code
                            // depends on IsChecked, and a null value takes the else branch.
                            SectionPart tempSection = (SectionPart)testVar;
                            BndObj.ViewModel.SelectionViewModel.LastSelectedItem = tempSection;
                            bool? tempIsChecked = tempSection.IsChecked;
                            if (tempIsChecked == true)
                            {
                                tempSection.Project.myOCCViewer.SelectionChanged(13);
                            }
                            else
                            {
                                tempSection.Project.myOCCViewer.SelectionChanged(14);
                            }

                        }
                        else if (testVar.GetType().Name.Equals("SectionItem"))
                        {
                            ViewModel.Application.Explorer.SectionItem tempSection = (ViewModel.Application.Explorer.SectionItem)testVar;
                            BndObj.ViewModel.SelectionViewModel.LastSelectedItem = tempSection;
                            // Here a null IsChecked takes the else branch. In the multi-selection
                            // handler the same case sends no call at all.
                            bool? tempIsChecked = tempSection.IsChecked;
                            if (tempIsChecked == true)
                            {
                                tempSection.Project.myOCCViewer.SelectionChanged(11);
                            }
                            else
                            {
                                tempSection.Project.myOCCViewer.SelectionChanged(12);
                            }
                        }

                        else if (testVar.GetType().Name.Equals("TypeSeporatorItem"))
                        {
                            
                            // A separator clears a recorded section or section part selection and
                            // then becomes the last selected item itself.
                            TypeSeporatorItem tempTypeSep = (TypeSeporatorItem)testVar;
                            var LastSelected = BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
                            if (LastSelected != null)
                            {
                                if (LastSelected.GetType().Name.Equals("SectionItem"))
                                {
                                    (LastSelected as ViewModel.Application.Explorer.SectionItem).IsSelected = false;
                                }
                                if (LastSelected.GetType().Name.Equals("SectionPart"))
                                {
                                    (LastSelected as SectionPart).IsSelected = false;
                                }
                            }
                            // Only a group whose name is exactly "3D Models" notifies the viewer.
                            if (tempTypeSep.Name.Equals("3D Models"))
                            {
                                // An empty group sends no notification.
                                if (tempTypeSep.Items.Count > 0)
                                {
                                    bool Updated = false;
                                    // Each child is cast to ShapeItem as it is enumerated. The
                                    // loop stops at the first checked one; for example, with
                                    // IsChecked values [false, true, false] it stops at the
                                    // second, and the parameterless call is made.
                                    foreach (ShapeItem item in tempTypeSep.Items)
                                    {
                                        bool? tempIsChecked = item.IsChecked;
                                        if (tempIsChecked == true)
                                        {
                                            Updated = true;
                                            break;
                                        }
                                    }
                                    
                                    {
                                        if (Updated) {
                                            tempTypeSep.Project.myOCCViewer.SelectionChanged();
                                        }
                                        else 
                                        {
                                            tempTypeSep.Project.myOCCViewer.SelectionChanged(-1);
                                        }
                                    }
                                }

                            }

                            // Recorded whatever the group's name, after any viewer notification.
                            BndObj.ViewModel.SelectionViewModel.LastSelectedItem = tempTypeSep;
                            
                        }
                        else
                        {
                            // For any other node type, LastSelectedObjectType is reset to None and
                            // LastSelectedItem is left unchanged.
                            BndObj.ViewModel.SelectionViewModel.LastSelectedObjectType = ObjectType.None;
                            log.Warn("Hello is it me you are looking for ? " + testVar?.GetType());
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions inside the branches are logged and swallowed. Any state set
                        // before the failure point stays applied.
                        log.Warn("Update partTree_Selected");
                        
                    }

                }
            }
            catch (Exception)
            {

                // Only failures outside the inner try reach here, for example a sender that is not
                // a TreeView. They are rethrown with their original stack.
                throw;
            }
        }


        private void partTree_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// When a node loses selection, the selector check is cleared on the selected project's "3D
        /// Models" group. Only the first matching group is changed.
        /// </summary>
        private void partTree_Unselected(object sender, RoutedEventArgs e)
        {
            if (BndObj.ViewModel.SelectionViewModel.SelectedProject != null)
            {
                // Every item visited is cast to TypeSeporatorItem until a match is found.
                foreach (TypeSeporatorItem tempTypeItem in BndObj.ViewModel.SelectionViewModel.SelectedProject.Items)
                {
                    if (tempTypeItem.Header == "3D Models")
                    {
                        tempTypeItem.IsSelectorChecked = false;
                        break;
                    }
                }
            }

        }
    }
}
