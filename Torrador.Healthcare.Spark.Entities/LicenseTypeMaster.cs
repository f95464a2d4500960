/*
 * Holds only a license type id in this partial class.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LicenseTypeMaster
    {
        public short LicenseTypeId { get; set; }
    }
}
