using System.Collections.Generic;

namespace ClosedCAVE.Database {
    /// <summary>
    /// ExecuteQuery returns a list of string[], the same shape FromDatabaseParams takes.
    /// </summary>
    public interface IDatabase {
        // Opens the resource table in the specified archive
        bool Open(string pFileName, string pPassword);

        // Closes the archive
        bool Close();

        // Executes a sql-statement
        bool ExecuteNonQuery(string pStatement);

        // Executes a sql-statement with one result 
        string GetString(string pStatement);

        // Executes a sql-statement with multiple result(, one result is a pair of table column and a result)
        List<string[]> ExecuteQuery(string pStatement);
    }
}
