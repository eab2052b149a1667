using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// The Dialog for WeatherData-files.
    /// </summary>
    public partial class CheckWeatherDataDialog : UserControl
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckWeatherDataDialog"/> class.
        /// </summary>
        public CheckWeatherDataDialog ()
        {
            // The weather data checks shown here are bound in the XAML; this class adds no logic.
            InitializeComponent ();
        }
        #endregion
    }
}
