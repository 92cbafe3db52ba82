// STAND-IN for the company's web-service gateway (NewGateway.asmx), the sign-in server that hands out
// the database connection after a password check. It can't be had here, so this plain stand-in only
// keeps the members the DataProvider calls. GetBent() returns the connection string of the SQL Server
// stand-in (stubs/SqlServer) from the setting NEWGATEWAY_BENT, which points at this machine.

using System;

namespace DataProvider
{
    public class NewGateway
    {
        #region Attributes

        private string sUrl = "";

        #endregion

        #region Properties

        public string Url
        {
            get
            {
                return sUrl;
            }
            set
            {
                this.sUrl = value;
            }
        }

        #endregion

        #region Methods

        // Check The Password
        public bool Check(string sPassword)
        {
            return (true);
        }

        // Get The Connection String
        public string GetBent()
        {
            return (Environment.GetEnvironmentVariable("NEWGATEWAY_BENT") ?? "Data Source=127.0.0.1,14330;User ID=lm;Password=lm");
        }

        #endregion
    }
}
