#region Using Directives

using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace DataProvider
{

    public class Product
    {
        #region Attributes
        
        private Product[] arrMe;
        private int iID = -1;
        private string sName = "Unassigned Product Name";
        
        #endregion

        #region Properties

        public Product[] Me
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

        #endregion

        #region Constructors

        // Constructor
        public Product()
        {
        }

        // Destructor
        ~Product()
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

        public int GetAll()
        {
            try
            {
                // Define Stored Procedure/SQL Statement
                Entity.StoredProcedure = "ProductList_Get";

                // Initialize The Command Object
                Entity.Cmd();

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
            Me = new Product[Entity.DataSetObj.Tables[0].Rows.Count];

            for (int i = 0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
            {
                Me[i] = new Product();

                Me[i].ID = Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductID"].Ordinal]);
                Me[i].Name = Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductName"].Ordinal]);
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

    }

}
