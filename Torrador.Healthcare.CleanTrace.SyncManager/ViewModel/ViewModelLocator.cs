/*
 * Registers the application's services and view models in MVVM Light's SimpleIoc container and
 * exposes each view model as a property, resolved through the CommonServiceLocator facade. The
 * constructor must run before any property is read, because it points ServiceLocator.Current at
 * SimpleIoc.Default and makes every registration; each property's type is registered there.
 * Services are registered by interface, so the container can supply them when it builds a view
 * model whose constructor asks for them.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class ViewModelLocator
    {
        public AddLuminometerViewModel AddLuminometerViewModel
        {
            get
            {
                // Resolving without a key returns SimpleIoc's cached default instance, so repeated
                // reads give the same object, not a new one.
                return ServiceLocator.Current.GetInstance<AddLuminometerViewModel>();
            }
        }
        public LocationViewModel LocationViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LocationViewModel>();
            }
        }
        public NG3MessageModel NG3MessageModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<NG3MessageModel>();
            }
        }
        public PairedViewModel PairedViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PairedViewModel>();
            }
        }
        public ConnectionViewModel ConnectionViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ConnectionViewModel>();
            }
        }

        public LuminometerDetailsViewModel LuminometerDetailsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LuminometerDetailsViewModel>();
            }
        }

        public LoginUIViewModel LoginUIViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LoginUIViewModel>();
            }
        }
        public static void Cleanup()
        {
        }
        /// <summary>
        /// Gets the CleanTraceView.
        /// </summary>
        public CleanTraceSimpleWindowViewModel CleanTraceView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CleanTraceSimpleWindowViewModel>();
            }
        }

        /// <summary>
        /// Gets the Update Luminometer View Model.
        /// </summary>
        /// <value>The Update Luminometer.</value>
        public UpdateLuminometerViewModel UpdateLuminometerModel
        {
            get
            {
                // The property is named UpdateLuminometerModel, so bindings must use that name and
                // not the type name.
                return ServiceLocator.Current.GetInstance<UpdateLuminometerViewModel>();
            }
        }
        public ViewModelLocator()
        {
            // This must come before any resolution, because every ServiceLocator.Current call in
            // this class goes to SimpleIoc.Default, a process-wide container shared with any other
            // locator instance.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // These map each interface to a class; the class is created when first resolved, not
            // here.
            SimpleIoc.Default.Register<IWebConnectionService, WebServiceConnection>();
            SimpleIoc.Default.Register<IBluetoothService, BluetoothService>();
            SimpleIoc.Default.Register<ILuminometerDetailsService, LuminometerDetailsService>();
            SimpleIoc.Default.Register<ILoginUIService, LoginUIService>();

            SimpleIoc.Default.Register<IBluetoothCommunicationService, BluetoothCommunicationService>();
            SimpleIoc.Default.Register<IUSBCommunicationService, USBCommunicationService>();
            SimpleIoc.Default.Register<IDeviceDetectionService, DeviceDetectionService>();

            SimpleIoc.Default.Register<IDeviceCommunicationService, DeviceCommunicationService>();

            // View models are registered under their own type, and SimpleIoc fills their
            // constructor parameters from the service registrations above.
            SimpleIoc.Default.Register<PairedViewModel>();
            SimpleIoc.Default.Register<ConnectionViewModel>();
            SimpleIoc.Default.Register<LoginUIViewModel>();
            SimpleIoc.Default.Register<UpdateLuminometerViewModel>();
            SimpleIoc.Default.Register<LuminometerDetailsViewModel>();
            SimpleIoc.Default.Register<CleanTraceSimpleWindowViewModel>();
            SimpleIoc.Default.Register<AddLuminometerViewModel>();
            SimpleIoc.Default.Register<LocationViewModel>();
            SimpleIoc.Default.Register<NG3MessageModel>();

        }

        /// <summary>
        /// This resolves any type through the same ServiceLocator but returns it as object, so
        /// callers must cast the result.
        /// </summary>
        public object GetInstance<T>()
        {
            return ServiceLocator.Current.GetInstance<T>();
        }
    }
}
