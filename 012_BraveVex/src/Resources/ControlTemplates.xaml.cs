using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
namespace BraveVex.Resources
{
    /// <summary>
    /// ControlTemplates
    /// </summary>
    public partial class ControlTemplates : ResourceDictionary
    {
    }
}
