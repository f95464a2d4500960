/*
 * Holds one menu entry as plain data: id, key, URL and image name.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class Menu
    {
        public short MenuId { get; set; }
        public string MenuKey { get; set; }
        public string Url { get; set; }
        public string ImageName { get; set; }
    }
}
