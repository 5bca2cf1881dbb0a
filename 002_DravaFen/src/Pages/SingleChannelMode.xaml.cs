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
	/// Interaction logic for SingleChannelMode.xaml
	/// </summary>
	public partial class SingleChannelMode : UserControl
	{
		//---------------------------------------------------------------------------
		/// <summary>
		///     Initializes a new instance of <see cref="T:System.Windows.Controls.UserControl" />.
		/// </summary>
		public SingleChannelMode()
		{
			// Builds the visual tree from the XAML; all setup of this page lives in the markup.
			this.InitializeComponent();

		}
	}
}
