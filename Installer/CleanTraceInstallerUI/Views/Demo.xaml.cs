/*
 * Code-behind for the Demo window. The constructor builds the XAML content, and the handlers react
 * to load, render and a button click. The click looks for a fixed report file on disk and opens it
 * for reading.
 */
using CleanTraceInstallerUI.Resources;
using System;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Business;
using System.Diagnostics;
using System.IO;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction Logic for Demo.xaml
    /// </summary>
    public partial class Demo
    {
        public Demo()
        {
            InitializeComponent();
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            FlowDocument content = new FlowDocument();
        }

        private void Window_ContentRendered_1(object sender, EventArgs e)
        {
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            string reportPath = @"C:\Users\appuser.CORP\Desktop\PELDERIO Clean-Trace Readiness Tool\Report\Report-01-29-2018-113917.html";
            // Returns at once when the report file is absent. Otherwise the StreamReader is opened
            // and then disposed when the using block ends.
            if (!File.Exists(reportPath))
            {
                return;
            }
            using(StreamReader sr = new StreamReader(reportPath))
            {

            }

        }
    }
}
