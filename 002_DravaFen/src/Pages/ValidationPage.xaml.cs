namespace DravaFen.Pages {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ValidationPage.xaml
    /// </summary>
    public partial class ValidationPage : UserControl
    {
    	/// <summary>
    	/// Initializes a new instance of the <see cref="ValidationPage"/> class.
    	/// </summary>
    	public ValidationPage()
    	{
    		// Loads the XAML; this page has no code-behind logic.
    		this.InitializeComponent();
    	}
    }
}
