using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Views
{
    /// <summary>
    /// The add-luminometer screen's location picker: a drop-down of the user's top-level
    /// locations (LocationViewModel.Items), each with a check box. The checked locations become
    /// LocationViewModel.SelectedLocations and the device session's MappedLocations, which the
    /// device registration sends as the luminometer's mapped plants.
    /// </summary>
    public class CustomComboBox : ComboBox
    {
        /// <summary>
        /// The locations shown.
        /// </summary>
        private readonly ObservableCollection<Node> nodes = new ObservableCollection<Node>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomComboBox"/> class.
        /// </summary>
        public CustomComboBox()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding("Title"));
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            this.ItemTemplate = new DataTemplate { VisualTree = checkBox };
            this.IsEditable = true;
            this.IsReadOnly = true;
            this.ItemsSource = this.nodes;
            this.Loaded += (sender, e) => this.LoadLocations();
        }

        /// <summary>
        /// Fills the list from the location view model, keeping its current selection.
        /// </summary>
        private void LoadLocations()
        {
            LocationViewModel locations = new ViewModelLocator().LocationViewModel;
            this.nodes.Clear();
            if (locations.Items != null)
            {
                foreach (var location in locations.Items)
                {
                    var node = new Node
                    {
                        Id = location.Key,
                        Title = location.Value,
                        IsSelected = locations.SelectedLocations != null && locations.SelectedLocations.ContainsKey(location.Key)
                    };
                    node.PropertyChanged += (sender, e) => this.UpdateSelection(locations);
                    this.nodes.Add(node);
                }
            }

            this.UpdateSelection(locations);
        }

        /// <summary>
        /// Hands the checked locations to the view model and the device session, and shows their
        /// names.
        /// </summary>
        private void UpdateSelection(LocationViewModel locations)
        {
            var selected = this.nodes.Where(node => node.IsSelected).ToList();
            locations.SelectedLocations = selected.ToDictionary(node => node.Id, node => node.Title);
            DeviceSession.GetInstance().MappedLocations = selected.Select(node => node.Id).ToList();
            this.Text = string.Join(", ", selected.Select(node => node.Title));
        }
    }
}
