/*
 * Code-behind for a window whose constructor only loads its XAML-defined layout through
 * InitializeComponent and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Business;
using System.Timers;
using Torrador.Healthcare.Spark.Common;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for Template.xaml
    /// </summary>
    public partial class Template : System.Windows.Window
    {
        public Template()
        {
            InitializeComponent();
        }
    }
}
