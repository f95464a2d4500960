using System.Collections.Generic;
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
        /// Saves the result grid columns the user chose and their order (as comma-separated ids).
        /// </summary>
        public bool SaveSelectedColumnsData(int userId, List<int> selectedColumns, List<int> columnsOrder)
        {
            using (var context = new DataModelContainer())
            {
                var columns = context.UserSelectedColumns.FirstOrDefault(x => x.UserId == userId);
                if (columns == null)
                {
                    columns = context.UserSelectedColumns.Add(new UserSelectedColumns { UserId = userId });
                }

                columns.SelectedColumns = selectedColumns == null ? null : string.Join(",", selectedColumns);
                columns.ColumnsOrder = columnsOrder == null ? null : string.Join(",", columnsOrder);
                context.SaveChanges();
                return true;
            }
        }
    }
}
