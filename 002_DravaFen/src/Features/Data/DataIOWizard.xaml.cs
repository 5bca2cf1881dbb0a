/*
 * Code-behind for the data input and output wizard view; it only loads its markup, with no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Infrastructure.Communication;
using DravaFen.Features.Cloud;
using DravaFen.Features.Rayfin;
using DravaFen.ViewModels;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Interaction logic for DataIOWizard.xaml
    /// </summary>
    public partial class DataIOWizard : UserControl
    {
        public DataIOWizard()
        {
            InitializeComponent();
        }
    }
}
