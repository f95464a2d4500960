/*
 * Holds a reflection helper that turns an object into an ExpandoObject of its populated
 * properties, and the view model for the luminometer details screen. The view model fetches the
 * luminometer list through an injected service and replaces its observable collection with the
 * result. When the list is not empty, it stores the collection in the device session and passes
 * the count to the main view model. Registering a device is handed on to the main window view
 * model taken from a new locator.
 */
using System;
using System.Configuration;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Windows;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public static class ReClasser
    {
        /// <summary>
        /// Reads every public property of the object's runtime type and adds the non-null values to
        /// an ExpandoObject. Strings that are null, empty or only whitespace are left out. For
        /// example, { Name = "  ", Id = 5, Note = null } becomes an expando with only Id = 5.
        /// Calling it on a null object throws, because GetType is called on the argument.
        /// </summary>
        public static object FixMeUp<T>(this T fixMe)
        {
            // Get the type of the object
            Type oType = fixMe.GetType();
            IDictionary<string, object> expando = new ExpandoObject();

            // get an object properties
            foreach (var prop in oType.GetProperties())
            {
                object propValue = prop.GetValue(fixMe);

                if (propValue is string && string.IsNullOrWhiteSpace(propValue.ToString()))
                    continue;

                // if not null we go to the condition
                if (propValue != null)
                {
                    expando.Add(prop.Name, propValue);
                }
            }
            return expando;
        }
    }
    public class LuminometerDetailsViewModel : ViewModelBase
    {

        private ObservableCollection<Spark.Model.LuminometerModel> _luminometerList;

        private readonly ILuminometerDetailsService iLuminometerDetailsService;

        public ICommand RegisterDeviceCommand { get; set; }
        string _luminometername;
        string _serialNo;
        string _softwareVersion;
        private ViewModelLocator _locator;
        /// <summary>
        /// Setting the name also raises a change notification named LuminometerDescription, so
        /// bindings on that name are refreshed too.
        /// </summary>
        public string Luminometername
        {
            get { return _luminometername; }
            set
            {
                _luminometername = value;
                RaisePropertyChanged(() => Luminometername);
                RaisePropertyChanged("LuminometerDescription");
            }
        }

        double _lmGridHeight;
        public double LmGridHeight
        {
            get { return _lmGridHeight; }
            set
            {
                _lmGridHeight = value;
                RaisePropertyChanged(() => LmGridHeight);
                // The same LmGridHeight notification is raised twice.
                RaisePropertyChanged(() => LmGridHeight);
            }
        }

        public string DateFormat
        {
            get
            {
                // Read live on each access from the application data that login stores in the user
                // session, so it needs that data to be present.
                return UserSession.GetInstance().ResultDataList.WebApplicationData.OrganizationConfiguration.DateFormat;
            }
        }


        public string SerialNo
        {
            get { return _serialNo; }
            set
            {
                _serialNo = value;
                RaisePropertyChanged(() => SerialNo);
            }
        }
        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set
            {
                _softwareVersion = value;
                RaisePropertyChanged(() => SoftwareVersion);
            }
        }

        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];
        public LuminometerDetailsViewModel(ILuminometerDetailsService _ILuminometerDetailsService)
        {
            iLuminometerDetailsService = _ILuminometerDetailsService;
            _locator = new ViewModelLocator();
            Luminometers = new ObservableCollection<Spark.Model.LuminometerModel>();
            this.RegisterDeviceCommand = new RelayCommand(this.RegisterDevice);
        }
        public void LuminometerDetailsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (bool)e.NewValue;
        }

        void RegisterDevice()
        {
            // Registration is delegated to the CleanTraceView of a newly created locator.
            CleanTraceSimpleWindowViewModel cleanTraceViewModel = new ViewModelLocator().CleanTraceView;
            cleanTraceViewModel.RegisterDevice();
        }
        public ObservableCollection<Spark.Model.LuminometerModel> Luminometers
        {
            get
            {
                return _luminometerList;
            }
            set
            {
                _luminometerList = value;
                RaisePropertyChanged(() => Luminometers);
            }
        }
        /// <summary>
        /// Because the method is async void, callers cannot await it; exceptions from the service
        /// call are caught and logged below.
        /// </summary>
        public async void GetLuminoMeterList()
        {
            Logger LogManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            try
            {
                List<Spark.Model.LuminometerModel> luminometerList = await iLuminometerDetailsService.GetLuminoMeterDatails();
                // A new collection is assigned before it is filled, so bindings switch to it
                // through the Luminometers notification and then see each Add.
                Luminometers = new ObservableCollection<Spark.Model.LuminometerModel>();
                Luminometers.Clear();
                int Count = luminometerList.Count;
                if (Count != 0)
                {
                    for (var i = 0; i < Count; i++)
                    {
                        Luminometers.Add(luminometerList[i]);
                    }
                    LogManager.Log(Category.Information, "GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL Last Synched Luminometers are: " + Luminometers.Count.ToString() + " Luminometers");
                    // The session gets the same collection instance that the view is bound to.
                    // When the list is empty, neither the session value nor the main view model's
                    // count is touched, so both keep their earlier values.
                    DeviceSession.GetInstance().ResultDataList.LuminometerModel = Luminometers;
                    _locator.CleanTraceView.LuminometerCount = Luminometers.Count;
                }
                else
                {
                    LogManager.Log(Category.Information, "GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL Last Synched Luminometers are: " + 0.ToString() + " Luminometers");
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, "SyncManager", "LuminometerDetailsViewModel.GetLuminoMeterList");
            }
        }
    }
}
