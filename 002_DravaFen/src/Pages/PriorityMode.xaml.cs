namespace DravaFen.Pages
{
	using System.Windows.Controls;
	using DravaFen.Services;
	using System.Windows;
	using SoldeNia.WPF.Infrastructure.Settings;
	using DravaFen.ViewModels;
	using SymeBex.FenreRia.ViewModels;
	using SoldeNia.WPF.Infrastructure.Logging;
	using Microsoft.Extensions.DependencyInjection;

	/// <summary>
	/// Interaction logic for PriorityMode.xaml
	/// </summary>
	public partial class PriorityMode : UserControl
	{
		//---------------------------------------------------------------------------
		/// <summary>
		///     Initializes a new instance of <see cref="T:System.Windows.Controls.UserControl" />.
		/// </summary>
		public PriorityMode()
		{
			// Builds the visual tree from the XAML; the page sets up nothing else in code.
			this.InitializeComponent();
		}

	}
}
