/*
 * Holds the status bar's visibility, progress-bar visibility and text for binding: visible,
 * progress bar hidden, empty text at start. Each setter ignores an unchanged value and otherwise
 * notifies through RaisePropertyChanged, which is not declared in this class.
 */
using System;
using System.ComponentModel;
using System.Windows;

using ObleNor.Annotations;

namespace ObleNor {
  public class StatusBarViewModel : BaseViewModel {
    private Visibility mb;
    private Visibility myStatusBarProgress;
    private string     myStatusBarText;

    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    public StatusBarViewModel() {
      IsVisable   = Visibility.Visible;
      ProgressBar = Visibility.Hidden;
      Text        = string.Empty;
    }

    public Visibility IsVisable {
      get => mb;
      set {
        if (mb == value) {
          return;
        }

        mb = value;
        RaisePropertyChanged("IsVisable");
      }
    }

    public Visibility ProgressBar {
      get => myStatusBarProgress;
      set {
        if (myStatusBarProgress == value) {
          return;
        }

        myStatusBarProgress = value;
        RaisePropertyChanged("ProgressBar");

        // Also raises this class's own PropertyChanged event, so subscribers to either event hear
        // of the change.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProgressBar"));
      }
    }

    public string Text {
      get => myStatusBarText;
      set {
        // Ordinal comparison: "Text" and "text" count as a change, while two nulls count as equal.
        if (string.Equals(myStatusBarText, value, StringComparison.Ordinal)) {
          return;
        }

        myStatusBarText = value;
        RaisePropertyChanged("Text");

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
      }
    }
  }
}
