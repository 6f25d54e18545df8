using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for dTextView.xaml
    /// </summary>
    public partial class DTextView : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ViewModel.Input.NumberEntryViewModel BndObj;

        public bool IsNotReadOnly;

        public DTextView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the read-only state of the text display only text or editable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void updateReadOnly(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ViewModel.Input.NumberEntryViewModel model)
            {
                IsNotReadOnly = !model.IsReadOnly;
            }
        }

        /// <summary>
        /// Mouse wheel to either side affects the textbox contents
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The step is exactly 1 per notch whatever the size of Delta, and BndObj must already
            // be set.
            if (BndObj.IsScrollable && sender is TextBox && !this.TextBox.IsReadOnly)
            {
                TextBox textBox = (TextBox)sender;
                double old = 0.0;
                try
                {
                    // Spaces are stripped so grouped input like "1 000" still parses. Text that
                    // can't be parsed counts as 0, so a wheel notch on "abc" writes 1 or -1.
                    old = Double.Parse(textBox.Text.Replace(" ", ""));
                }
                catch (FormatException)
                {
                    Console.WriteLine("Could not parse into double:" + textBox.Text);
                    old = 0;
                }
                
                if(e.Delta > 0)
                {
                    old++;
                }
                if(e.Delta < 0)
                {
                    old--;
                }
                textBox.Text = old.ToString();
                // A Text binding updates its source on focus loss by default, so the source is
                // pushed here to apply the wheel step at once.
                BindingExpression be = textBox.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        /// <summary>
        /// Check if the text changed events final text is valid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DecimalTextBoxValidation(object sender, TextCompositionEventArgs e)
        {
            // Only a second decimal point is blocked here. Every other character gets through, and
            // format or range problems are left to TextBox_TextChanged.
            if (e.Text == ".")
            {
                //only allow one decimal point
                if (((TextBox)sender).Text.Contains("."))
                {
                    e.Handled = true;
                    return;
                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// Only allow pasting numbers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasteNumericValidation(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data and pastes into a read-only box are always cancelled.
            if (e.DataObject.GetDataPresent(typeof(String)) && !this.TextBox.IsReadOnly)
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                // The pattern is anchored only at the start: text passes when it begins with a
                // digit, so "-5" and ".5" are refused.
                bool validClipboard = new System.Text.RegularExpressions.Regex(@"^[0-9]+").IsMatch(text);
                if (!validClipboard)
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Presses the up or down button when the matching arrow key is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewKey(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (!this.TextBox.IsReadOnly)
                {
                    // Raising ClickEvent runs the same handler as a mouse click. IsPressed has no
                    // public setter, so it is set through reflection to show the pressed look.
                    this.ButtonUP.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    System.Reflection.MethodInfo mif = typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    mif.Invoke(ButtonUP, new object[] { true });
                }
            }
            if (e.Key == Key.Down)
            {
                if (!this.TextBox.IsReadOnly)
                {
                    this.ButtonDown.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    System.Reflection.MethodInfo mif = typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    mif.Invoke(ButtonDown, new object[] { true });
                }
            }
        }

        /// <summary>
        /// Increments the textbox value if the up button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonUP_Click(object sender, RoutedEventArgs e)
        {
            IncrementValue();
        }
        /// <summary>
        /// Decrements the textbox value if the Down button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            DecrementValue();
        }

        private void DecrementValue()
        {
            // Parsing runs before the read-only check, so non-numeric text throws even when
            // nothing would change. The new text goes through TextBox_TextChanged, which stores
            // and clamps it.
            double value = System.Convert.ToDouble(this.TextBox.Text);
            if (!this.BndObj.IsReadOnly)
            {
                this.TextBox.Text = (value - 1).ToString();
            }
        }

        public void IncrementValue()
        {
            double value = System.Convert.ToDouble(this.TextBox.Text);
            if (!this.BndObj.IsReadOnly)
            {
                this.TextBox.Text = (value + 1).ToString();
            }
        }

        /// <summary>
        /// Sets IsNotReadOnly and follows read-only changes of the bound object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                // Assumes the data context is a NumberEntryViewModel already stored in BndObj by
                // UserControl_DataContextChanged.
                IsNotReadOnly = !this.BndObj.IsReadOnly;

                this.BndObj.PropertyChanged += new PropertyChangedEventHandler(updateReadOnly);


            }
            else
            {
                Console.Error.WriteLine("Cant Load as NumberEntryViewModel");
            }
        }

        /// <summary>
        /// Check the range within the min max values if any
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                double value = Convert.ToDouble(this.TextBox.Text);
                if(BndObj != null)
                {
                    // Value is stored before clamping. Writing Min or Max back into Text raises
                    // this handler again, which stores the clamped value: with Max 10, typing 15
                    // sets Value to 15, then to 10.
                    this.BndObj.Value = value;
                    if (BndObj.IsConstricted)
                    {
                        if (value > BndObj.Max)
                        {
                            this.TextBox.Text = this.BndObj.Max.ToString();
                        }
                        if (value < BndObj.Min)
                        {
                            this.TextBox.Text = this.BndObj.Min.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Text that doesn't convert, such as an empty box or a lone "-", leaves Value at
                // its last good number.
                log.Warn("Could not convert number");
                log.Warn(ex.ToString());
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other data context type gives null here, and the handlers that read BndObj rely
            // on it being set.
            this.BndObj = this.DataContext as ViewModel.Input.NumberEntryViewModel;
        }
    }
}
