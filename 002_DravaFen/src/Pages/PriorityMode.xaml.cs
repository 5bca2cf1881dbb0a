namespace DravaFen.Pages
{
	using System.Windows.Controls;
	using DravaFen.Models.Enum;
	using DravaFen.Services;
	using System.Windows;
	using Unosquare.FFME;
	using SoldeNia.WPF.Infrastructure.Settings;
	using DravaFen.ViewModels;
	using SymeBex.FenreRia.ViewModels;
	using DravaFen.Pages.Abstractions;
	using DravaFen.Features.Alerts.Requests;
	using SoldeNia.WPF.Infrastructure.Logging;
	using SoldeNia.WPF.Shared.Dispatch.Extensions;
	using Microsoft.Extensions.DependencyInjection;
	using SoldeNia.WPF.Shared.Message;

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
