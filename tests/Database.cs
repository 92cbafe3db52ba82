using System;
using MySqlConnector;
using Xunit;

// The DataProvider shares one static Entity, so no two tests run at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Puts test rows straight into the MariaDB database behind the SQL Server stand-in
public static class Database
{
    public static object Run(string sSql, params object[] arrValues)
    {
        using MySqlConnection dbConnection = new MySqlConnection(Environment.GetEnvironmentVariable("SQLSTUB_MARIADB")
            ?? "Server=localhost;Database=lm;User ID=lm;Password=lm;GuidFormat=None");
        dbConnection.Open();
        using MySqlCommand cmdSql = new MySqlCommand(sSql, dbConnection);
        for (int i = 0; i < arrValues.Length; i++)
        {
            cmdSql.Parameters.AddWithValue("@p" + i, arrValues[i]);
        }

        return cmdSql.ExecuteScalar();
    }

    public static void AddLicence(string sKeyDCID, int iProductID, int? iCustomerID, DateTime dtExpiry, int iCount)
    {
        Run("INSERT INTO LicenceDetail (KeyDCID, ProductID, DealerName, CustomerID, ExpiryDate, LicenceCount) VALUES (@p0, @p1, 'Dealer A', @p2, @p3, @p4)",
            sKeyDCID, iProductID, iCustomerID, dtExpiry, iCount);
    }
}
