/*
 * Attribute whose true status makes the CSV mapper skip the marked property's column.
 */
namespace Torrador.Healthcare.Spark.Business.DataExport.CustomAttributes
{
    public class OmitColoumn : System.Attribute
    {
        public bool OmitColoumnStatus { set; get; }

        public OmitColoumn(bool status)
        {
            OmitColoumnStatus = status;
        }
    }
}
