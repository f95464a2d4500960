namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// A Windows feature and its state as DISM reports it ("Enabled", "Disabled").
    /// </summary>
    public class Feature
    {
        public string Name { get; set; }

        public string State { get; set; }
    }
}
