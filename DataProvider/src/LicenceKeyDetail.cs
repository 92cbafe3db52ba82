#region Using Directives

using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace DataProvider
{
    public class LicenceKeyDetail
    {
        #region Attributes

        LicenceKeyDetail[] arrMe;

        private string sKeyDCID = "";
        private int iPartitionNumber = -1;
        private string sProductName = "Unassigned Product Name";
        private string sProductVersion = "0.0.0";
        private int iProductLevel = -1;
        private string sComponentName = "Unassigned Component Name";
        private DateTime dtExpiryDate = CustomerLicenceDetail.NULL_DATE;
        private int iLicenceCount = -1;
        private bool bUpdateOnlyRequired; 

        #endregion

        #region Properties

        public LicenceKeyDetail[] Me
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

        public string KeyDCID
        {
            get
            {
                return sKeyDCID;
            }
            set
            {
                this.sKeyDCID = value;
            }
        }

        public int PartitionNumber
        {
            get
            {
                return iPartitionNumber;
            }
            set
            {
                this.iPartitionNumber = value;
            }
        }

        public string ProductName
        {
            get
            {
                return sProductName;
            }
            set
            {
                this.sProductName = value;
            }
        }

        public string ProductVersion
        {
            get
            {
                return sProductVersion;
            }
            set
            {
                this.sProductVersion = value;
            }
        }

        public int ProductLevel
        {
            get
            {
                return iProductLevel;
            }
            set
            {
                this.iProductLevel = value;
            }
        }

        public string ComponentName
        {
            get
            {
                return sComponentName;
            }
            set
            {
                this.sComponentName = value;
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                return dtExpiryDate;
            }
            set
            {
                this.dtExpiryDate = value;
            }
        }

        public int LicenceCount
        {
            get
            {
                return iLicenceCount;
            }
            set
            {
                this.iLicenceCount = value;
            }
        }

        public bool UpdateOnlyRequired
        {
            get
            {
                return bUpdateOnlyRequired;
            }
            set
            {
                this.bUpdateOnlyRequired = value;
            }
        }

        #endregion

        #region Constructors

        // Constructor
        public LicenceKeyDetail()
        {
        }

        // Destructor
        ~LicenceKeyDetail()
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

        #region Transact SQL

        public int GetAll(string sKeyDCID)
        {
            try
            {
                // Define Stored Procedure/SQL Statement
                Entity.StoredProcedure = "LicenceKeyUpdate_Get";

                // Initialize The Command Object
                Entity.Cmd();

                // Add In Parameters
                SetGetParamsByID(sKeyDCID);

                // Fill The Dataset
                Entity.Fill();

                // Clone
                Clone();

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

        
        #endregion

        #region Table Functions

        #region SetParams

        private void SetGetParamsByID(string sKeyDCID)
        {
            // Parameter
            Entity.SqlParamIn = new SqlParameter();
            Entity.SqlParamIn.ParameterName = "@KeyDCID";
            Entity.SqlParamIn.SqlDbType = SqlDbType.NText;
            Entity.SqlParamIn.Direction = ParameterDirection.Input;
            Entity.SqlParamIn.Size = 10;
            Entity.SqlParamIn.Value = sKeyDCID;
            Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

        }

        #endregion

        #region Clone

        private void Clone()
        {
            // Clear Any Earlier Result
            Me = null;

            // Check That The Proc Returns Data
            if (!HasData(Entity.DataSetObj))
            {
                return;
            }

            // Populate Class Attributes From SQL
            Me = new LicenceKeyDetail[Entity.DataSetObj.Tables[0].Rows.Count];

            for (int i = 0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
            {
                Me[i] = new LicenceKeyDetail();

                Me[i].KeyDCID = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["KeyDCID"].Ordinal]);
                Me[i].PartitionNumber = Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["PartitionNum"].Ordinal]);
                Me[i].ProductName = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductName"].Ordinal]);
                Me[i].ProductVersion = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductVerNum"].Ordinal]);
                Me[i].ProductLevel = Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductLevelNum"].Ordinal]);
                Me[i].ComponentName = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ComponentName"].Ordinal]);
                Me[i].ExpiryDate = Convert.ToDateTime(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ExpiryDate"].Ordinal]);
                Me[i].LicenceCount = Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LicenceCount"].Ordinal]);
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
        
        #endregion

    }

}
