#region Using Directives

using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace DataProvider
{
    // The one connection, command, transaction, parameter and dataset that every class shares
    public static class Entity
    {
        #region Attributes

        // Gateway Host And The Connection String It Hands Back
        public static string IPAddress = "localhost";
        public static string Bent;

        public static string StoredProcedure;
        public static SqlConnection ConObj;
        public static SqlCommand CmdObj;
        public static SqlTransaction TransActObj;
        public static SqlParameter SqlParamIn;
        public static DataSet DataSetObj;

        // Output Parameters That Every Stored Procedure Declares
        public const string RowCount = "@RowCount";
        public const string Output = "@Output";

        private static SqlDataAdapter daAdapter;

        #endregion

        #region Connection Handling

        public static void Initiate()
        {
            ConObj = new SqlConnection(Bent);
            CmdObj = new SqlCommand();
            CmdObj.Connection = ConObj;
            CmdObj.CommandType = CommandType.StoredProcedure;
            daAdapter = new SqlDataAdapter(CmdObj);
            DataSetObj = new DataSet();
        }

        public static void Connect()
        {
            ConObj.Open();
        }

        public static void Disconnect()
        {
            ConObj.Close();
        }

        public static void Terminate()
        {
            daAdapter.Dispose();
            CmdObj.Dispose();
            ConObj.Dispose();
            daAdapter = null;
            CmdObj = null;
            ConObj = null;
            TransActObj = null;
            DataSetObj = null;
        }

        #endregion

        #region Command Handling

        // Point The Command At The Stored Procedure, Keeping Its Transaction
        public static void Cmd()
        {
            CmdObj.CommandText = StoredProcedure;
            CmdObj.Parameters.Clear();
            CmdObj.Parameters.Add(RowCount, SqlDbType.Int).Direction = ParameterDirection.Output;
            CmdObj.Parameters.Add(Output, SqlDbType.Int).Direction = ParameterDirection.Output;
        }

        public static void Fill()
        {
            DataSetObj = new DataSet();
            daAdapter.Fill(DataSetObj);
        }

        public static void Execute()
        {
            CmdObj.ExecuteNonQuery();
        }

        #endregion
    }
}
