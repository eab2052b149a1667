/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; everything
 * else this dialog shows lives in markup.
 */
using Microsoft.Win32;
using RENMENO.EvbeZa.Common;
using BraveVex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaktionslogik für ImportConsumptionDataDialog.xaml
    /// </summary>
    public partial class ImportConsumptionDataDialog : UserControl
    {
        public ImportConsumptionDataDialog()
        {
            InitializeComponent();
        }
    }
}
