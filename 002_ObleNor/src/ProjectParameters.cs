using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using ObleNor.Command.ProjectTree.Expanded;
using ObleNor.Command.ProjectTree.Selected;
using ObleNor.ViewModel.Application.Explorer;
using log4net;
using OCCTView_CS;

namespace ObleNor
{
    /// <summary>
    /// Has no members of its own and inherits only change notification.
    /// </summary>
    public class ProjectParameters : BaseViewModel
    {
        public ProjectParameters()
        {

        }
    }
}
