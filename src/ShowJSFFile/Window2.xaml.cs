/*
 * A WPF window whose constructor only loads its XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ShowJSFFile
{
    public partial class Window2 : Window
    {
        public Window2()
        {
            // Builds the XAML controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
