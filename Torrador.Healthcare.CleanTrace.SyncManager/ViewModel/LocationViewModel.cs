/*
 * Builds the list of top-level active locations from the application data held in the device
 * session, and exposes it to the view as a dictionary from location id to location name. The
 * user's own location list is used when it exists, and the full location list otherwise. When
 * exactly one location qualifies, it is also preselected. Change notifications go out through the
 * handler that the base class keeps, which the redeclared PropertyChanged event shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Windows;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class LocationViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates view model.
        /// </summary>
        public LocationViewModel()
        {
            if (Model.DeviceSession.GetInstance().ResultDataList != null)
            {
                Spark.Model.ApplicationData loadApplData = Model.DeviceSession.GetInstance().ResultDataList.WebApplicationData;
                if (loadApplData != null)
                {
                    if (loadApplData.LocationsByUserId != null)
                    {
                        // Keeps only locations whose parent id is 0 and whose status is Active,
                        // sorts them by name in descending order, and keys them by LocationId;
                        // ToDictionary throws if two kept locations share an id.
                        Items = loadApplData.LocationsByUserId.Where(exp => exp.LocationParentId == 0 && exp.LocationStatus == (short)Spark.Common.LocationStatus.Active).ToList().OrderByDescending(x => x.LocationName).ToDictionary(x => x.LocationId, x => x.LocationName);
                    }
                    else
                    {
                        // Fallback when the application data carries no user-specific list: the
                        // same filter and sort, applied to every location.
                        Items = loadApplData.Locations.Where(exp => exp.LocationParentId == 0 && exp.LocationStatus == (short)Spark.Common.LocationStatus.Active).ToList().OrderByDescending(x => x.LocationName).ToDictionary(x => x.LocationId, x => x.LocationName);
                    }
                }
            }
            if (Items != null && Items.Count == 1)
            {
                // This assigns the same dictionary instance, not a copy, so a change to one is
                // seen through both properties.
                SelectedLocations = Items;
            }
        }
        private Dictionary<int, string> _items;
        public Dictionary<int, string> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }
        private Dictionary<int, string> _selectedLocations;
        public Dictionary<int, string> SelectedLocations
        {
            get { return _selectedLocations; }
            set
            {
                _selectedLocations = value;
                NotifyPropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event. It does nothing when no handler is
        /// attached.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChangedHandler;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Add and remove go to the base event, so subscribers of this event are reached by
        /// NotifyPropertyChanged through PropertyChangedHandler.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        private void Submit()
        {
            foreach (var s in SelectedLocations)
            {
                MessageBox.Show(s.Value);
            }
        }
        /// <summary>
        /// Backed by the same field as Items, so setting either property replaces the list read by
        /// both.
        /// </summary>
        public Dictionary<int, string> AvailableLocations
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }
    }
}
