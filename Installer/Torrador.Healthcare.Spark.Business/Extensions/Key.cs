namespace Torrador.Healthcare.Spark.Business.Extensions
{
    /// <summary>
    /// A registry key given as its parent's path and its own name (SQLServerRemover.Keys). It
    /// stands in this namespace so that it does not clash with System.Windows.Input.Key in the
    /// wizard's screens.
    /// </summary>
    public class Key
    {
        public string Parent { get; set; }

        public string Sub { get; set; }
    }
}
