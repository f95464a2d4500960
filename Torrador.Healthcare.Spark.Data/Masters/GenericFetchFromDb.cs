/*
 * Runs a named stored procedure on the Entity Framework context's connection and maps the returned
 * rows onto objects of type T. Each DbParam is copied into a provider parameter before the
 * connection is opened and a reader is executed. ObjectContext.Translate then maps the rows,
 * keeping either only the first row or all of them. PerfLogger records the start, any translation
 * error and the finally step. A translation failure is rethrown as a plain Exception that carries
 * only a message.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data.Masters
{
    public class GenericFetchFromDb<T> where T : class, new()
    {
        /// <summary>
        /// Generic Method for fetching data from DB based on stored procs
        /// </summary>
        public static List<T> FetchDataFromDb(string pstrstoredProcName, DbParam[] dbParameterList, bool isSingleRowAsOutput)
        {
            var objModel = new T();
            // Returned as-is when the reader has no rows, so callers get an empty list rather than
            // null.
            var objModelCollection = new List<T>();

            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GenericFetchFromDb - " + "Starts");

            using (DataModelContainer context = new DataModelContainer())
            {
                DbCommand command = context.Database.Connection.CreateCommand();
                // A timeout of 0 lets the command run with no time limit, which long export
                // queries can need.
                command.CommandTimeout = 0;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = pstrstoredProcName;

                foreach (DbParam param in dbParameterList)
                {
                    DbParameter objParam = command.CreateParameter();
                    objParam.DbType = param.DbType;
                    objParam.ParameterName = param.parameterName;
                    objParam.Value = param.Value;
                    command.Parameters.Add(objParam);
                }


                // The command was built on the context's own connection, so it is opened here by
                // hand and closed in the finally block below.
                context.Database.Connection.Open();

                // ExecuteReader sits outside the try, so a failure while executing the procedure
                // skips the logging and message wrapping below.
                using (DbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        if (reader != null && reader.HasRows)
                        {
                            if (isSingleRowAsOutput)
                            {
                                // Translate maps columns to properties by name. Because HasRows is
                                // true, FirstOrDefault yields one object and the list ends up with
                                // exactly one element.
                                objModel = (((IObjectContextAdapter)context).ObjectContext
                                                                .Translate<T>(reader).FirstOrDefault());

                                objModelCollection.Add(objModel);
                            }
                            else
                            {
                                objModelCollection = (((IObjectContextAdapter)context).ObjectContext
                                                                .Translate<T>(reader).ToList());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Prefers the inner exception's message, since a mapping failure can be
                        // wrapped around the error that caused it.
                        string message = (ex.InnerException ?? ex).Message;
                        PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                        throw new Exception(message);
                    }
                    finally
                    {
                        // Runs whether the translation succeeded or threw, so the connection
                        // opened above is released in both cases.
                        context.Database.Connection.Close();

                        PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GenericFetchFromDb - " + "Finally");
                    }
                }

                return objModelCollection;
            }
        }
    }
}
