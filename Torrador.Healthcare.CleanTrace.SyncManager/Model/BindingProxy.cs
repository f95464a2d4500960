using System.Windows;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Bind Property Proxy
    /// </summary>
    /// <seealso cref="Freezable" />
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Creates the instance core.
        /// </summary>
        /// <returns>The new Freezable object.</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires a new instance of the same concrete type here; it is used when
            // the proxy is cloned or frozen.
            return new BindingProxy();
        }
        /// <summary>
        /// The data property
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public object Data
        {
            // Data holds any object and defaults to null. As a Freezable kept in resources, the
            // proxy can receive a DataContext binding and pass it to elements outside the visual
            // tree.
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        } 
    }
}
