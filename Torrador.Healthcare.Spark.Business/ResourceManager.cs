using System.Resources;
using System.Text;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Looks up user-facing text in the message tables embedded in this assembly. A key with no
    /// entry, or an empty one, returns the key itself, so callers never receive null or empty for a
    /// non-empty key.
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// Gets the resource key value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Message which is displayed to user based upon Key</returns>
        public string GetResourceKeyValue(string key)
        {
            string message = string.Empty;
            // The base name must match the embedded resource exactly. If it names no resource,
            // GetString throws instead of falling back to the key.
            message = new System.Resources.ResourceManager("TORRADOR.Healthcare.Spark.Business.Resources.Messages", this.GetType().Assembly).GetString(key);
            if (string.IsNullOrEmpty(message))
            {
                //Display Key value if key is not defined in resource files
                message = key;
            }
            return message;
        }

        /// <summary>
        /// Gets the information resource key value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Information message based upon Key</returns>
        public string GetInfoResourceKeyValue(string key)
        {
            string message = string.Empty;
            // Same lookup as GetResourceKeyValue, but against the information-message table.
            message = new System.Resources.ResourceManager("TORRADOR.Healthcare.Spark.Business.Resources.InformationMessages", this.GetType().Assembly).GetString(key);
            if (string.IsNullOrEmpty(message))
            {
                //Display Key value if key is not defined in resource files
                message = key;
            }
            return message;
        }  
    }
}
