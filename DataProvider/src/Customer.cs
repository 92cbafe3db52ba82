#region Using Directives

using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace DataProvider
{
    public class Customer
    {
        #region Attributes

        private Customer[] arrMe;
        private int iID = -1;
        private string sName = "Unassigned Name";
        private string sAddressLine1 = "Unassigned Address Line 1";
        private string sAddressLine2 = "Unassigned Address Line 2";
        private string sCity = "Unassigned City";
        private string sPostCode = "Unassigned";
        private string sProvState = "Unassigned Prov/State";
        private string sCountry = "Unassigned Country";
        private string sEmailAddress = "Unassigned Email Address";
        
        #endregion

        #region Properties

        public Customer[] Me
        {
            get
            {
                return (arrMe);
            }
            set
            {
                this.arrMe = value;
            }
        }

        public int ID
        {
            get
            {
                return iID;
            }
            set
            {
                this.iID = value;
            }
        }

        public string Name
        {
            get
            {
                return sName;
            }
            set
            {
                this.sName = value;
            }
        }

        public string AddressLine1
        {
            get
            {
                return sAddressLine1;
            }
            set
            {
                this.sAddressLine1 = value;
            }
        }

        public string AddressLine2
        {
            get
            {
                return sAddressLine2;
            }
            set
            {
                this.sAddressLine2 = value;
            }
        }

        public string City
        {
            get
            {
                return sCity;
            }
            set
            {
                this.sCity = value;
            }
        }

        public string PostCode
        {
            get
            {
                return sPostCode;
            }
            set
            {
                this.sPostCode = value;
            }
        }

        public string ProvState
        {
            get
            {
                return sProvState;
            }
            set
            {
                this.sProvState = value;
            }
        }

        public string Country
        {
            get
            {
                return sCountry;
            }
            set
            {
                this.sCountry = value;
            }
        }

        public string EmailAddress
        {
            get
            {
                return sEmailAddress;
            }
            set
            {
                this.sEmailAddress = value;
            }
        }

        #endregion

        #region Queries

        public int PopulateMe()
        {
            try
            {
                // Fill The Dataset
                Entity.Fill();

                // Clear Any Earlier Result
                Me = null;

                // Check That The Proc Returns Data
                if (!HasData(Entity.DataSetObj))
                {
                    return (0);
                }

                // Populate Class Attributes From SQL
                Me = new Customer[Entity.DataSetObj.Tables[0].Rows.Count];

                for (int i = 0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
                {
                    Me[i] = new Customer();

                    Me[i].ID = Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerID"].Ordinal]);
                    Me[i].Name = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerName"].Ordinal]);
                    Me[i].AddressLine1 = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["AddressLine1"].Ordinal]);
                    Me[i].AddressLine2 = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["AddressLine2"].Ordinal]);
                    Me[i].City = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["City"].Ordinal]);
                    Me[i].PostCode = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["PostCode"].Ordinal]);
                    Me[i].ProvState = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProvStateCode"].Ordinal]);
                    Me[i].Country = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["Country"].Ordinal]);
                }

                // NULL The Stored Procedure/SQL Statement
                Entity.StoredProcedure = null;

                // Return
                return (Convert.ToInt32(Entity.CmdObj.Parameters[Entity.RowCount].Value));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        public int Get(ref string sCustName)
        {
            try
            {
                // Define Stored Procedure/SQL Statement
                Entity.StoredProcedure = "CustomerListByName_Get";

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                Entity.SqlParamIn = new SqlParameter();
                Entity.SqlParamIn.ParameterName = "@CustName";
                Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
                Entity.SqlParamIn.Direction = ParameterDirection.Input;
                Entity.SqlParamIn.Size = 50;
                Entity.SqlParamIn.Value = sCustName;
                Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

                // Query
                return (this.PopulateMe());
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        public int Get(int iCustID)
        {
            try
            {
                // Define Stored Procedure/SQL Statement
                Entity.StoredProcedure = "CustomerByID_Get";

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                Entity.SqlParamIn = new SqlParameter();
                Entity.SqlParamIn.ParameterName = "@CustID";
                Entity.SqlParamIn.SqlDbType = SqlDbType.Int;
                Entity.SqlParamIn.Direction = ParameterDirection.Input;
                Entity.SqlParamIn.Size = 10;
                Entity.SqlParamIn.Value = iCustID;
                Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

                // Query
                return (this.PopulateMe());
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        public int Delete()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "CustomerByID_Delete";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                Entity.SqlParamIn = new SqlParameter();
                Entity.SqlParamIn.ParameterName = "@CustID";
                Entity.SqlParamIn.SqlDbType = SqlDbType.Int;
                Entity.SqlParamIn.Direction = ParameterDirection.Input;
                Entity.SqlParamIn.Size = 10;
                Entity.SqlParamIn.Value = ID;
                Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public bool ProductLicensesExist()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "CustomerProductLicenseRecords_Exist";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                Entity.SqlParamIn = new SqlParameter();
                Entity.SqlParamIn.ParameterName = "@CustID";
                Entity.SqlParamIn.SqlDbType = SqlDbType.Int;
                Entity.SqlParamIn.Direction = ParameterDirection.Input;
                Entity.SqlParamIn.Size = 10;
                Entity.SqlParamIn.Value = ID;
                Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToBoolean(Entity.CmdObj.Parameters[Entity.Output].Value);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #endregion

        #region SetParams

        private void SetLookupParams()
        {
            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@CustomerName";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = Name;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@City";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = City;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@Country";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = Country;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
        }

        private void SetUpdateParams()
        {
            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@CustID";
            Entity.SqlParamIn.SqlDbType = SqlDbType.Int;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 10;
            Entity.SqlParamIn.Value = ID;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            SetParams();
        }

        private void SetParams()
        {
            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@CustomerName";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = Name;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@AddressLine1";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = AddressLine1;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@AddressLine2";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = AddressLine2;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@City";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = City;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@PostCode";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 10;
            Entity.SqlParamIn.Value = PostCode;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@ProvStateCode";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 2;
            Entity.SqlParamIn.Value = ProvState;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@Country";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = Country;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
        }

        private void SetWebCustomerParams()
        {
            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@CustomerName";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = Name;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@AddressLine1";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = System.DBNull.Value;

            // Not Null
            if (!string.IsNullOrEmpty(AddressLine1))
            {
                Entity.SqlParamIn.Value = AddressLine1;
            }

            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@AddressLine2";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = System.DBNull.Value;

            // Not Null
            if (!string.IsNullOrEmpty(AddressLine2))
            {
                Entity.SqlParamIn.Value = AddressLine2;
            }

            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@City";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = City;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@Country";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 30;
            Entity.SqlParamIn.Value = Country;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@EmailAddress";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 50;
            Entity.SqlParamIn.Value = EmailAddress;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
        }

        #endregion
        
        #region Create/Insert/Update

        public int Lookup()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "CustomerExists_Lookup";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                SetLookupParams();

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        public int CreateWebBasedDetail()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "WebCustomerDetail_Create";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                SetWebCustomerParams();

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public int Create()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "CustomerDetail_Create";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                SetParams();

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public int Update()
        {
            try
            {
                // Begin Transaction
                Entity.StoredProcedure = "CustomerDetail_Update";
                Entity.TransActObj = Entity.ConObj.BeginTransaction();
                Entity.CmdObj.Transaction = Entity.TransActObj;

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                SetUpdateParams();

                // Query
                Entity.Execute();

                // Commit
                Entity.StoredProcedure = null;
                Entity.TransActObj.Commit();

                return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region HasData

        // PreCondition:	You Must UNLOCK and FETCH a Recordset
        // Postcondition:	True IF Record Located Otherwise False
        private static bool HasData(DataSet dsDataSet)
        {
            if (Convert.ToBoolean(dsDataSet.Tables.Count) && Convert.ToBoolean(dsDataSet.Tables[0].Rows.Count))
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        #endregion

        #region Constructors

        // Constructor
        public Customer()
        {
        }

        // Destructor
        ~Customer()
        {
        }

        #endregion

        #region Connection Handling

        // InitConnect
        public void InitConnect()
        {
            // Initialize The Webservices Location, Class Instantiations

            NewGateway ngAgent = new NewGateway();
            string sPath = "http://" + Entity.IPAddress + "/NewGateway/NewGateway.asmx";
            ngAgent.Url = sPath;

            // Check Password
            ngAgent.Check("GATEWAY_PASSWORD_PLACEHOLDER");

            // Get The Entity
            Entity.Bent = ngAgent.GetBent();

            // Initiate
            Entity.Initiate();

            // Open Connection
            Entity.Connect();

            ngAgent = null;

        }

        // Disconnect
        public void Terminate()
        {
            // Close The Connection
            Entity.Disconnect();

            // Terminate
            Entity.Terminate();
        }

        #endregion

    }
}
