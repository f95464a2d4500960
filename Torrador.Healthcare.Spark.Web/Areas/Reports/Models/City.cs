/*
 * Holds a city's numeric id and name.
 */
using System.Web;

namespace Torrador.Healthcare.Spark.Web.Areas.Reports.Models
{
    public class City
    {
        public int Id { get; set; }
        public string Name { get; set; }

    }
}
