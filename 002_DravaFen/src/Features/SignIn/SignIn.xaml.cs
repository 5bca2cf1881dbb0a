/*
 * Code-behind for the sign-in user control; it only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DravaFen.ViewModels;

namespace DravaFen.Features.SignIn
{
    /// <summary>
    /// Interaction logic for SignIn.xaml
    /// </summary>
    public partial class SignIn : UserControl
    {
        public SignIn()
        {
            InitializeComponent();
        }
    }
}
