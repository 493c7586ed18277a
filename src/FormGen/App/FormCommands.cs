/*
 * Shared routed commands that views refer to by static field; each command's handler is supplied
 * by whichever element adds a binding for it. The static constructor runs before any field is used
 * and gives Build the F5 key.
 */
using System.Windows.Input;

namespace FormGen
{
    internal static class FormCommands
    {
        public static RoutedCommand Build = new RoutedCommand();
        public static RoutedCommand Contact = new RoutedCommand();
        public static RoutedCommand Buy = new RoutedCommand();
        public static RoutedCommand About = new RoutedCommand();

        public static RoutedCommand AddField = new RoutedCommand();
        public static RoutedCommand EditField = new RoutedCommand();
        public static RoutedCommand DeleteField = new RoutedCommand();
        public static RoutedCommand DeleteAllFields = new RoutedCommand();

        public static RoutedCommand AddPage = new RoutedCommand();
        public static RoutedCommand DeletePage = new RoutedCommand();

        public static RoutedCommand AddOption = new RoutedCommand();
        public static RoutedCommand DeleteOption = new RoutedCommand();

        static FormCommands()
        {
            // F5 is the only key gesture defined here, so the other commands run only through
            // their command sources.
            Build.InputGestures.Add(new KeyGesture(Key.F5));
        }
        
    }
}
