/*
 * Tracks the user's most recent selection in the explorer. It keeps one slot per kind of object
 * (section item, section part, shape, separator, project), plus LastSelectedObjectType, which
 * decides which slot LastSelectedItem returns. Writing LastSelectedItem sorts the value into its
 * slot, by type name for projects and by the item's ObjectType otherwise. Every slot setter
 * re-raises LastSelectedItem so bindings re-read the composed value. The constructor listens to
 * the explorer's PropertyChanged, so an IsSelected change there replaces LastSelectedProject. It
 * also carries a list-view combo box type string and a change flag that only raise notifications.
 */
using ObleNor.ViewModel.Application.Explorer;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ScottPlot;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Media3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace ObleNor
{
    public class SelectionViewModel : BaseViewModel
    {
        private ObservableCollection<OCCTItem> _SelectedItems;
        /// <summary>
        /// Slots start as fresh default instances, so the getter returns an object rather than null
        /// for every known type before anything is chosen.
        /// </summary>
        private SectionItem _LastSelectedSectionItem = new SectionItem();
        private SectionPart _LastSelectedSectionPart = new SectionPart();
        private ShapeItem _LastSelectedShape = new ShapeItem();
        private TypeSeporatorItem _LastSelectedSeporator = new TypeSeporatorItem("");
        private Project _LastSelectedProject = new Project();
        private Project _SelectedProject = new Project();
        /// <summary>
        /// Only read by the setter's equality check; the getter ignores it and rebuilds its result
        /// from LastSelectedObjectType.
        /// </summary>
        private object _LastSelectedItem;
        private ObjectType _LastSelectedObjectType;
        public ObservableCollection<OCCTItem> SelectedItems
        {
            get
            {
                return _SelectedItems;
            }
            set
            {
                if (Equals(_SelectedItems, value))
                    return;

                _SelectedItems = value;
                RaisePropertyChanged(nameof(SelectedItems));
            }
        }
        /// <summary>
        /// For None the getter builds a new OCCTItem on each read, so two reads are different
        /// instances. An ObjectType not listed below yields null.
        /// </summary>
        public object LastSelectedItem
        {
            get
            {
                switch (LastSelectedObjectType)
                {
                    case ObjectType.None:
                        return new OCCTItem();
                    case ObjectType.SectionItem:
                        return LastSelectedSectionItem;
                    case ObjectType.Project:
                        return LastSelectedProject;
                    case ObjectType.Rock:
                        return LastSelectedShape;
                    case ObjectType.SectionPart:
                        return LastSelectedSectionPart;
                    case ObjectType.TypeSeporator:
                        return LastSelectedSeporator;
                    default:
                        return null;
                }
            }
            set
            {
                // If the stored item is non-null and value is null, this check passes and the
                // GetType call below throws outside the try block. A null over a null returns
                // here.
                if (Equals(_LastSelectedItem, value))
                    return;
                log.Debug(string.Format("LastSelectedItem: {0}", value));
                log.Debug(value.GetType().Name);
                log.Debug("Project");
                try
                {
                    // For anything but a separator, clears IsSelected on the third child of the
                    // last selected project, but only when that project has exactly three items.
                    if (!value.GetType().Name.Equals(nameof(TypeSeporatorItem)))
                    {
                        if (LastSelectedProject.Items!=null)
                        {
                            if (LastSelectedProject.Items.Count.Equals(3))
                            {
                                LastSelectedProject.Items[2].IsSelected = false;
                            }
                        }
                    }


                    // Projects are matched by exact runtime type name. A project whose IsSelected
                    // is false is collapsed instead, and the stored selection stays as it was.
                    if (value.GetType().Name.Equals("Project"))
                    {
                        Project proj = value as Project;
                        if (proj.IsSelected)
                        {
                            LastSelectedProject = proj;
                            LastSelectedObjectType = ObjectType.Project;
                            _LastSelectedItem = (Project)value;
                            RaisePropertyChanged(nameof(LastSelectedProject));
                        }
                        else
                        {
                            proj.IsExpanded = false;
                        }

                    }
                    else
                    {
                        try
                        {
                            // A value that is not an OCCTItem throws InvalidCastException here.
                            // The inner catch rethrows it and the outer empty catch swallows it,
                            // so nothing changes and no LastSelectedItem notification fires. The
                            // as-casts set a slot to null if ObjectType disagrees with the runtime
                            // type.
                            switch (((OCCTItem)value).ObjectType)
                            {
                                case ObjectType.Rock:
                                    LastSelectedShape = value as ShapeItem;
                                    LastSelectedObjectType = ObjectType.Rock;
                                    RaisePropertyChanged(nameof(LastSelectedShape));
                                    break;
                                case ObjectType.SectionItem:
                                    LastSelectedSectionItem = value as SectionItem;
                                    LastSelectedObjectType = ObjectType.SectionItem;
                                    RaisePropertyChanged(nameof(LastSelectedSectionItem));
                                    break;
                                case ObjectType.SectionPart:
                                    LastSelectedSectionPart = value as SectionPart;
                                    LastSelectedObjectType = ObjectType.SectionPart;
                                    RaisePropertyChanged(nameof(LastSelectedSectionPart));
                                    break;
                                case ObjectType.TypeSeporator:
                                    LastSelectedSeporator = value as TypeSeporatorItem;
                                    LastSelectedObjectType = ObjectType.TypeSeporator;
                                    RaisePropertyChanged(nameof(LastSelectedSeporator));
                                    break;
                                default:
                                    // Switching the type to None makes the getter return a fresh
                                    // OCCTItem, although the value is still recorded at the line
                                    // after this switch.
                                    LastSelectedObjectType = ObjectType.None;
                                    log.Warn("Not Correct Selections:" + value.GetType().Name);
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        _LastSelectedItem = (OCCTItem)value;
                    }

                    // Raised after both branches, including when an unselected project was only
                    // collapsed.
                    RaisePropertyChanged(nameof(LastSelectedItem));
                }
                catch { }
            }
        }
        /// <summary>
        /// Each slot setter also raises LastSelectedItem, because the getter reads this slot
        /// whenever the object type matches.
        /// </summary>
        public SectionItem LastSelectedSectionItem
        {
            get
            {
                return _LastSelectedSectionItem;
            }
            set
            {
                if (Equals(_LastSelectedSectionItem, value))
                    return;

                _LastSelectedSectionItem = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedSectionItem));
            }
        }
        public SectionPart LastSelectedSectionPart
        {
            get
            {
                return _LastSelectedSectionPart;
            }
            set
            {
                if (Equals(_LastSelectedSectionPart, value))
                    return;

                _LastSelectedSectionPart = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedSectionPart));
            }
        }
        public ShapeItem LastSelectedShape
        {
            get
            {
                return _LastSelectedShape;
            }
            set
            {
                if (Equals(_LastSelectedShape, value))
                    return;

                _LastSelectedShape = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedShape));
            }
        }
        public TypeSeporatorItem LastSelectedSeporator
        {
            get
            {
                return _LastSelectedSeporator;
            }
            set
            {
                if (Equals(_LastSelectedSeporator, value))
                    return;

                _LastSelectedSeporator = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedSeporator));
            }
        }
        public Project LastSelectedProject
        {
            get
            {
                return _LastSelectedProject;
            }
            set
            {
                if (Equals(_LastSelectedProject, value))
                    return;

                _LastSelectedProject = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedProject));
            }
        }
        /// <summary>
        /// Raises LastSelectedItem because this value picks which slot the getter returns. For
        /// example, changing it from SectionItem to Rock switches the result from
        /// LastSelectedSectionItem to LastSelectedShape.
        /// </summary>
        public ObjectType LastSelectedObjectType
        {
            get
            {
                return _LastSelectedObjectType;
            }
            set
            {
                if (_LastSelectedObjectType == value)
                    return;

                _LastSelectedObjectType = value;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedObjectType));
            }
        }
        /// <summary>
        /// Setting this marks the object type as Project. LastSelectedItem then returns
        /// LastSelectedProject, not this project. The log line reads value.Header, so a null value
        /// throws before anything is stored.
        /// </summary>
        public Project SelectedProject
        {
            get
            {
                return _SelectedProject;
            }
            set
            {
                if (Equals(_SelectedProject, value))
                    return;
                log.Debug("Slection Selected " + value.Header);
                _SelectedProject = value;
                LastSelectedObjectType = ObjectType.Project;
                RaisePropertyChanged(nameof(LastSelectedItem));
                RaisePropertyChanged(nameof(LastSelectedObjectType));
                RaisePropertyChanged(nameof(SelectedProject));
                RaisePropertyChanged(nameof(LastSelectedItem));
            }
        }

        private string _LastSelectedListViewComboBoxType;
        /// <summary>
        /// Holds combo box state; the only logic here is change notification.
        /// </summary>
        public string LastSelectedListViewComboBoxType
        {
            get
            {
                return _LastSelectedListViewComboBoxType;
            }
            set
            {
                if (Equals(_LastSelectedListViewComboBoxType, value))
                    return;

                _LastSelectedListViewComboBoxType = value;
                RaisePropertyChanged(nameof(LastSelectedListViewComboBoxType));
            }
        }

        private bool _ListViewComboBoxChanged;
        public bool ListViewComboBoxChanged
        {
            get
            {
                return _ListViewComboBoxChanged;
            }
            set
            {
                if (_ListViewComboBoxChanged == value)
                    return;

                _ListViewComboBoxChanged = value;
                RaisePropertyChanged(nameof(ListViewComboBoxChanged));
            }
        }

        public ApplicationViewModel ViewModel { get; }
        /// <summary>
        /// app and its Explorer must be non-null. From here on, every PropertyChanged raised by the
        /// explorer reaches the handler below.
        /// </summary>
        public SelectionViewModel(ApplicationViewModel app)
        {
            ViewModel = app;
            ViewModel.Explorer.PropertyChanged += SelectedProject_PropertyChanged;
        }

        private void SelectedProject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            log.Debug("SelectedProject_PropertyChanged");
            if (e.PropertyName.Equals("IsSelected"))
            {
                log.Debug("Selecting this project");
                // The sender is cast with as, so a sender that is not a Project sets
                // LastSelectedProject to null. This happens for any IsSelected change the explorer
                // reports.
                LastSelectedProject = sender as Project;
                log.Debug("Done Selecting this project");
            }
        }
        private void SelectedShape_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            log.Debug("SelectedShape_PropertyChanged");
            if (e.PropertyName.Equals("IsSelected"))
            {
                log.Debug("Selecting this Shape");
                // Routes through the LastSelectedItem setter. A sender that is not a ShapeItem
                // arrives as null and follows the null behaviour of that setter.
                LastSelectedItem = sender as ShapeItem;
                log.Debug("Done Selecting this project");
            }
        }

    }
}
