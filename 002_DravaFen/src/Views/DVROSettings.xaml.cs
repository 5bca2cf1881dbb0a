namespace DravaFen.Views
{
	using System.Windows.Controls;
	using ViewModels;

	/// <summary>
	/// Interaction logic for DVROSettings.xaml
	/// </summary>
	public partial class DVROSettings : UserControl
	{
		//---------------------------------------------------------------------------
		/// <summary>
		///     Initializes a new instance of <see cref="T:System.Windows.Controls.UserControl" />.
		/// </summary>
		public DVROSettings()
		{
			// InitializeComponent loads the XAML tree; nothing else is set up here, so all
			// behaviour comes from the markup and its bindings.
			this.InitializeComponent();
		}

	}
}
