/*
 * Checks a login name and password against the UserMaster records, returning true only when the
 * newest record with that login name holds exactly the given password.
 */
using System;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public class ApplicationAuthentication
    {
        public bool Authenticate(string userName, string password)
        {

            // The context is disposed on every return path.
            using (var context = new Entities.DataModelContainer())
            {
                //varifing username and password for the user present in the table or not
                if (String.IsNullOrEmpty(password))
                {
                    return false;
                }
                // When several records share a login name, only the most recently created one is
                // checked.
                Entities.UserMaster user = context.UserMaster.Where(e => e.LoginName == userName)
                                                             .OrderByDescending(e=>e.CreatedDate)
                                                             .FirstOrDefault();
                if (user == null)
                {
                    return false;
                }
                	// String equality here is ordinal and case-sensitive.
                	bool Pass=user.Password==(String.IsNullOrEmpty(password)? user.Password+"dummy":password);
                	if(Pass==true){
                    	return true;
                    }else{
                        return false;
                	}
            }
        }
    }
}
