/*
 * Declares a view-model type with no state or logic of its own beyond what BaseViewModel supplies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using ObleNor.ViewModel.Application.Explorer;
using log4net;

namespace ObleNor
{
    public class ProjectParameters : BaseViewModel
    {
        public ProjectParameters()
        {

        }
    }
}
