/*
 * Builds the application's routed UI commands once, in a static constructor, and exposes them as
 * static properties that only this class can assign. Each command except Close gets its own
 * gesture collection, so any element that binds the command also gains that keyboard shortcut. The
 * first two constructor arguments are the display text and the command name.
 */
using System.Windows.Input;

namespace ObleNor
{
    public class IECommands
    {
        /// <summary>
        /// A static constructor runs once, before any static property is first read, so every
        /// command below is already set when a window binds it.
        /// </summary>
        static IECommands()
        {
            // The third KeyGesture argument is only the display text; the keys themselves are N
            // with Control.
            InputGestureCollection apiienc = new InputGestureCollection();
            apiienc.Add(new KeyGesture(Key.N, ModifierKeys.Control, "Ctrl + N"));
            IECommands.New = new RoutedUICommand("New", "New", typeof(IECommands), apiienc);

            // Close has no gesture, so it fires only from a bound control or from code.
            IECommands.Close = new RoutedUICommand("Close", "Close", typeof(IECommands));


            InputGestureCollection apiieg = new InputGestureCollection();
            apiieg.Add(new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl + S"));
            IECommands.Save = new RoutedUICommand("Save", "Save", typeof(IECommands), apiieg);

            InputGestureCollection apiiegs = new InputGestureCollection();
            // Save As uses Alt rather than Control, so Alt+S and Save's Ctrl+S stay distinct.
            apiiegs.Add(new KeyGesture(Key.S, ModifierKeys.Alt, "Alt + S"));
            IECommands.SaveAs = new RoutedUICommand("Save As", "Save As", typeof(IECommands), apiiegs);

            InputGestureCollection apiiegos = new InputGestureCollection();
            // Alt+O keeps this command apart from Open, which uses Ctrl+O.
            apiiegos.Add(new KeyGesture(Key.O, ModifierKeys.Alt, "Alt + O"));
            IECommands.OPtimalSlope = new RoutedUICommand("OPtimalSlope", "OPtimalSlope", typeof(IECommands), apiiegos);

            InputGestureCollection apiiego = new InputGestureCollection();
            apiiego.Add(new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl + O"));
            IECommands.Open = new RoutedUICommand("Open Project", "Open Project", typeof(IECommands), apiiego);


            InputGestureCollection apiiegquit = new InputGestureCollection();
            apiiegquit.Add(new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt + F4"));
            IECommands.Quit = new RoutedUICommand("Quit", "Quit", typeof(IECommands), apiiegquit);

            InputGestureCollection apiiea = new InputGestureCollection();
            // F1 here and F2 for Settings carry no modifier, so a single key press triggers them.
            apiiea.Add(new KeyGesture(Key.F1));
            IECommands.About = new RoutedUICommand("About", "About", typeof(IECommands), apiiea);


            InputGestureCollection apiieset = new InputGestureCollection();
            apiieset.Add(new KeyGesture(Key.F2));
            IECommands.Settings = new RoutedUICommand("Settings", "Settings", typeof(IECommands), apiieset);

            InputGestureCollection apiieao = new InputGestureCollection();
            // Plain Return triggers AboutOk wherever this command is bound.
            apiieao.Add(new KeyGesture(Key.Return));
            IECommands.AboutOk = new RoutedUICommand("AboutOk", "AboutOk", typeof(IECommands), apiieao);
        }

        public static RoutedUICommand New { get; private set; }

        public static RoutedUICommand Close { get; private set; }
        public static RoutedUICommand Save { get; private set; }

        public static RoutedUICommand SaveAs { get; private set; }
        public static RoutedUICommand Open { get; private set; }
        public static RoutedUICommand OPtimalSlope { get; private set; }
        public static RoutedUICommand Quit { get; private set; }
        public static RoutedUICommand About { get; private set; }
        public static RoutedUICommand Settings { get; private set; }
        public static RoutedUICommand AboutOk { get; private set; }
    }
}
