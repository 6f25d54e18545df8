/*
 * Root view model that builds the application's child view models and exposes each one as a
 * bindable property. Every setter works the same way: if Object.Equals finds the new value equal
 * to the stored one, it returns at once. Otherwise it stores the value and calls
 * RaisePropertyChanged with the property's name, so bindings refresh only on a real change. The
 * constructor creates the children in a fixed order and passes itself to the Explorer, selection
 * and simulation view models.
 */
using System;

namespace ObleNor
{
    public class ApplicationViewModel : BaseViewModel
    {
        

        /// <summary>
        /// Backing field for IsCrestDrawerEnabled, despite its different name. Being nullable, the
        /// state can be true, false or null, and it starts as false.
        /// </summary>
        private bool? _IsCrestSelectorEnabled = false;

        private CrossSectionViewModel cSVM_;
       
        public CrossSectionViewModel CrossSection
        {
            get { return cSVM_; }

            set
            {
                // Object.Equals returns true at once for the same reference or for two nulls, so
                // assigning the current child again raises no notification.
                if (Object.Equals(this.cSVM_, value))
                {
                    return;
                }
                this.cSVM_ = value;
                this.RaisePropertyChanged("CrossSection");
            }
        }

        private Explorer cSe_;

        public Explorer Explorer
        {
            get { return cSe_; }

            set
            {
                if (Object.Equals(this.cSe_, value))
                {
                    return;
                }
                this.cSe_ = value;
                this.RaisePropertyChanged("Explorer");
            }
        }

        private StatusBarViewModel sbVM_;

        public StatusBarViewModel StatusBar
        {
            get { return sbVM_; }

            set
            {
                if (Object.Equals(this.sbVM_, value))
                {
                    return;
                }
                this.sbVM_ = value;
                this.RaisePropertyChanged("StatusBar");
            }
        }

        private SelectionViewModel selectionViewModel;

        public SelectionViewModel SelectionViewModel
        {
            get { return selectionViewModel; }

            set
            {
                if (Object.Equals(this.selectionViewModel, value))
                {
                    return;
                }
                this.selectionViewModel = value;
                this.RaisePropertyChanged("SelectionViewModel");
            }
        }

        private MousePointerCoordinates mousePointer;

        public MousePointerCoordinates MousePointer
        {
            get { return mousePointer; }

            set
            {
                if (Object.Equals(this.mousePointer, value))
                {
                    return;
                }
                this.mousePointer = value;
                this.RaisePropertyChanged("MousePointer");
            }
        }

        private AccountViewModel accountViewModel;

        public AccountViewModel Account
        {
            get { return accountViewModel; }

            set
            {
                if (Object.Equals(this.accountViewModel, value))
                {
                    return;
                }
                this.accountViewModel = value;
                this.RaisePropertyChanged("Account");
            }
        }

        /// <summary>
        /// The setter compares through this getter, which reads the same field. Because
        /// Object.Equals treats two nulls as equal, setting null when the value is already null
        /// raises nothing.
        /// </summary>
        public bool? IsCrestDrawerEnabled
        {
            get { return _IsCrestSelectorEnabled; }

            set
            {
                if (Object.Equals(this.IsCrestDrawerEnabled, value))
                {
                    return;
                }
                this._IsCrestSelectorEnabled = value;
                this.RaisePropertyChanged("IsCrestDrawerEnabled");
            }
        }

        private SimulationViewModel _SimulationViewModel;

        public SimulationViewModel SimulationViewModel
        {
            get { return _SimulationViewModel; }

            set
            {
                if (Object.Equals(this._SimulationViewModel, value))
                {
                    return;
                }
                this._SimulationViewModel = value;
                this.RaisePropertyChanged("SimulationViewModel");
            }
        }

        /// <summary>
        /// Order matters for the children that receive this. When Explorer, SelectionViewModel and
        /// SimulationViewModel are constructed, CrossSection and StatusBar are already set, but
        /// MousePointer and Account stay null until the last two lines run.
        /// </summary>
        public ApplicationViewModel()
        {
            CrossSection = new CrossSectionViewModel();
            StatusBar = new StatusBarViewModel();
            Explorer = new Explorer(this);
            SelectionViewModel = new SelectionViewModel(this);
            SimulationViewModel = new SimulationViewModel(this);
            MousePointer = new MousePointerCoordinates();
            Account = new AccountViewModel();
        }




    }



}
