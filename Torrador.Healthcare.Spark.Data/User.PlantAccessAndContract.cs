/*
 * Reads and updates user records, opening a new DataModelContainer per call. One method finds the
 * plants whose user-wise location mapping points to exactly one active administrator of the
 * organization. The other clears a user's contract organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        public Tuple<bool, List<int>> CheckUserWithPlantAccess(int organizationId, List<int> UncheckedPlants)
        {
            bool hasAccess = false;
            var checkedPlants = new List<int>();
            using (var db = new DataModelContainer())
            {
                // This query stays deferred and is folded into each plant's mapping query, so user
                // 1 is never counted as an admin.
                var userlist = db.UserMaster.Where(user => user.DefaultOrganization == organizationId
                && user.UserId != 1 && user.Status == (int)Common.UserStatus.Active && user.CurrentRole == (int)Common.RoleId.Administrator).Select(user => user.UserId);

                foreach (var plant in UncheckedPlants)
                {

                    var mappedAdmins = db.EntityLocationMapping.Where(a => a.OrganizationId == organizationId
                      && a.EntityType == (int)Common.LocationMapping.UserWise && a.LocationId == plant && userlist.Contains(a.EntityID)).Select(a => a.EntityID);
                    var mappedAdminIds = mappedAdmins.ToList();

                    // A plant counts only with exactly one mapped admin, so a plant mapped to
                    // admins 5 and 7 is skipped. hasAccess turns true once any plant counts, so an
                    // empty list returns false and no plants.
                    if (mappedAdminIds.Count() == 1)
                    {
                        hasAccess = true;
                        checkedPlants.Add(plant);
                    }
                }
            }
            return Tuple.Create(hasAccess, checkedPlants);
        }
        public void UpdateContractOrganization(int userId)
        {
            using (var db = new DataModelContainer())
            {
                var userDetails = db.UserMaster.Where(expression => expression.UserId == userId).Select(user => user).FirstOrDefault();
                // An unknown userId has nothing to save and returns without error.
                if (userDetails != null)
                {
                    userDetails.ContractOrganization = null;
                    db.SaveChanges();
                }
            }
        }
    }
}
