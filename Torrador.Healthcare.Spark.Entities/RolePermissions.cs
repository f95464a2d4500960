/*
 * Holds an organization role's permission for a menu and common task, with display order, a
 * display flag and an opening mode; the virtual CommonTasks and Menu properties reach the linked
 * rows.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RolePermissions
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public short RoleId { get; set; }        
        public short MenuId { get; set; }        
        public int CommonTaskId { get; set; }        
        public short FeatureGroupKey { get; set; }
        public short Permission { get; set; }
        public short Order { get; set; }
        public bool Display { get; set; }
        public short OpeningMode { get; set; }

        public virtual CommonTasks CommonTasks { get; set; }
        public virtual Menu Menu { get; set; }
    }
}
