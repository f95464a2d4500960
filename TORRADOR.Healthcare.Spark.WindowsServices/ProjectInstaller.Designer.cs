namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    using System;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.ComponentModel;
    using System.Configuration.Install;

    /// <summary>
    /// Project Installer class.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Container variable for project installer.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Process installer.
        /// </summary>
        private ServiceProcessInstaller serviceProcessInstaller1;

        /// <summary>
        /// Service installer.
        /// </summary>
        private ServiceInstaller serviceInstaller1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInstaller" /> class.
        /// </summary>
        public ProjectInstaller()
        {
            this.InitializeComponent();

            this.serviceInstaller1.Committed += new InstallEventHandler(this.serviceInstaller1_Committed);
        }

        /// <summary>
        /// Serivce installer on commit.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Args of the event.</param>
        private void serviceInstaller1_Committed(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            try
            {
                ServiceController controller = new ServiceController(this.serviceInstaller1.ServiceName);
                controller.Start();

                // You cannot wait forever, so pick a timeout, and stay w/in setup timeout limits.
                TimeSpan timeout = new TimeSpan(0, 0, 5);
                controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (System.Exception ex)
            {
                Common.TraceService(ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resource being used.
        /// </summary>
        /// <param name="disposing">True if managed resource need to cleaned otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The method creats object for the classes of the form and sets the property of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();

            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;

            // serviceInstaller1
            this.serviceInstaller1.Description = "This service updates the user status.";
            this.serviceInstaller1.DisplayName = "SparkWindowsServices";
            this.serviceInstaller1.ServiceName = "ScheduledService";
            this.serviceInstaller1.StartType = ServiceStartMode.Automatic;

            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[]
            {
                this.serviceProcessInstaller1,
                this.serviceInstaller1
            });
        }
        #endregion
    }
}
