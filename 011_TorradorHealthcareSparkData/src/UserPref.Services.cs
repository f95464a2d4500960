using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// User preferences the business services save.
    /// </summary>
    public partial class UserPref
    {
        /// <summary>
        /// Saves the result grid columns the user chose and their order.
        /// </summary>
        public bool SaveSelectedColumnsData(int userId, string selectedColumns, string columnsOrder)
        {
            using (var context = new DataModelContainer())
            {
                var columns = context.UserSelectedColumns.FirstOrDefault(x => x.UserId == userId);
                if (columns == null)
                {
                    columns = context.UserSelectedColumns.Add(new UserSelectedColumns { UserId = userId });
                }

                columns.SelectedColumns = selectedColumns;
                columns.ColumnsOrder = columnsOrder;
                context.SaveChanges();
                return true;
            }
        }
    }
}
