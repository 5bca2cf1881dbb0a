namespace DravaFen.Views {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AccessCodeEntry.xaml
    /// </summary>
    public partial class AccessCodeEntry : UserControl
    {
    	/// <summary>
    	/// Initializes a new instance of the <see cref="AccessCodeEntry"/> class.
    	/// </summary>
    	public AccessCodeEntry()
    	{
    		// InitializeComponent loads the XAML and must run before any named element of this
    		// control is used.
    		this.InitializeComponent();
    	}
    }
}
