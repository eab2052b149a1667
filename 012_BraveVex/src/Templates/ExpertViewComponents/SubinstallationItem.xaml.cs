namespace BraveVex.Templates.ExpertViewComponents
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for SubinstallationItem.xaml
  /// </summary>
  public partial class SubinstallationItem : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SubinstallationItem"/> class.
    /// </summary>
    public SubinstallationItem()
    {
      // Loads the XAML layout; without this call the control stays empty.
      this.InitializeComponent();
    }
  }
}
