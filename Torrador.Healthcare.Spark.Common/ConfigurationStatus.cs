using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Status text shown for a user account: an active user is Enabled, an inactive one Disabled.
    /// </summary>
    public enum ConfigurationStatus
    {
        [Description("Enabled")]
        Enabled = 1,

        [Description("Disabled")]
        Disabled = 2
    }
}
