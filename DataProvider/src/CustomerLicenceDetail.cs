/*
 * Reads and writes licence detail records through stored procedures, using the Entity type's
 * members for the connection, command, parameter slot, transaction and filled DataSet, so every
 * instance works through the same Entity state. A caller connects with InitConnect, sets the
 * properties that act as inputs, then calls GetAllByID, GetBySelection, Update,
 * Create_Multiple_GUIDs, Delete or Lookup. Each of these names a procedure, prepares the command
 * with Entity.Cmd(), adds parameters built from this object's fields, runs Fill or Execute, and
 * returns an integer read back from the command's parameters. Read calls copy the first result
 * table into Me as new records. Sentinels such as -1, NULL_DATE and empty strings mark unset
 * inputs and are sent as DBNull where the builders check for them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace DataProvider
{
	/// <summary>
	/// Summary description for CustomerLicenceDetail.
	/// </summary>
	/// 

[Serializable()]
	public class CustomerLicenceDetail
	{
		#region private local variables

		/// <summary>
		/// Marks "no date". Date fields start at this value. The selection builder sends DBNull for
		/// a start or end date equal to it, and the clone routines store it when a date column is
		/// DBNull. The test is exact DateTime equality, so a value on the same day with a nonzero
		/// time part counts as a real date.
		/// </summary>
		static public DateTime NULL_DATE = new DateTime(1901,1,1);

		private string sKeyDCID = String.Empty;
		private string sMachineID = String.Empty;
		private string sPassword = String.Empty;

		/// <summary>
		/// Start and end dates are read only by SetGetParamsBySelection, as optional filters.
		/// </summary>
		private DateTime sStartDate = NULL_DATE;
		private DateTime sEndDate = NULL_DATE;

		/// <summary>
		/// An empty dealer name is sent as DBNull by the selection and update builders. GUID
		/// creation refuses to run without one.
		/// </summary>
		private string sDealerName = String.Empty;

		/// <summary>
		/// -1 means "no customer", and the selection and update builders send DBNull for it. GUID
		/// creation treats any value of 0 or less that way, and Clone stores -1 for a null
		/// CustomerID.
		/// </summary>
		private int iCustomerID = -1;
		/// <summary>
		/// These placeholder texts remain only on records that no clone routine fills. Both clone
		/// routines overwrite them, with an empty string when the column is DBNull or empty.
		/// </summary>
		private string sCustomerName = "Unassigned Name";
		private string sCity = "Unassigned City";
		private string sProvState = "Unassigned Prov/State";

		private string sProductName = "Unassigned Product Name";
		/// <summary>
		/// -1 is sent as DBNull only by the selection builder. Update and delete send the value
		/// unchanged, and GUID creation requires it to be above 0.
		/// </summary>
		private int iProductID = -1;
		/// <summary>
		/// Read only by SetUpdateParams, which sends it unchanged, including -1.
		/// </summary>
		private int iNewProductID = -1;
		/// <summary>
		/// The selection clone writes an empty string here for a DBNull ProductVerNum, so "0.0.0"
		/// survives only on records that were never cloned.
		/// </summary>
		private string sProductVersion = "0.0.0";
		private int iProductLevelNum = -1;

		private DateTime sExpiryDate = NULL_DATE;
		/// <summary>
		/// Update and GUID creation send this unchanged, so the -1 default reaches the procedure as
		/// -1. The selection clone stores 0 for DBNull.
		/// </summary>
		private int iLicenceCount = -1;
		private DateTime sLastRunDate = NULL_DATE;
		/// <summary>
		/// Result array behind Me. Clone and Clone_GetBySelectionResult replace it on each call,
		/// while Clone_GetGUIDListResult replaces it only when rows come back.
		/// </summary>
		private CustomerLicenceDetail[] arrMe = null;
		private bool bIsGUID = false;
		/// <summary>
		/// Number of GUIDs to request. SetMultipleGUIDCreate_Params refuses values of 0 or less.
		/// </summary>
		private int iGUIDCount = 0;
		private bool bNewCustomer = false;
		/// <summary>
		/// Filled only by Clone, with 0 for DBNull. No parameter builder sends it.
		/// </summary>
		private int iComponentID = 0;

		#endregion


		#region public local varibables

		public CustomerLicenceDetail[] Me
		{
			get  {  return arrMe;  }
			set  {  arrMe = value;  }
		}
		public string KeyDCID 
		{
			get  {  return sKeyDCID;  }
			set  {  sKeyDCID = value;  }
		}

		public bool IsGUID 
		{
			get  {  return bIsGUID;  }
			set  {  bIsGUID = value;  }
		}

		public int GUIDCount 
		{
			get  {  return iGUIDCount;  }
			set  {  iGUIDCount = value;  }
		}

		public string MachineID 
		{
			get  {  return sMachineID;  }
			set  {  sMachineID = value;  }
		}

		public string Password 
		{
			get  {  return sPassword;  }
			set  {  sPassword = value;  }
		}

		public DateTime StartDate
		{
			get  {  return sStartDate;  }
			set  {  sStartDate = value;  }
		}

		public DateTime EndDate
		{
			get  {  return sEndDate;  }
			set  {  sEndDate = value;  }
		}

		public string DealerName
		{
			get  {  return sDealerName;  }
			set  {  sDealerName = value;  }
		}

		public int CustomerID 
		{
			get  {  return iCustomerID;  }
			set  {  iCustomerID = value;  }
		}

		public string CustomerName 
		{
			get  {  return sCustomerName;  }
			set  {  sCustomerName = value;  }
		}

		public bool NewCustomer 
		{
			get  {  return bNewCustomer;  }
			set  {  bNewCustomer = value;  }
		}

		public string City 
		{
			get  {  return sCity;  }
			set  {  sCity = value;  }
		}

		public string ProvState 
		{
			get  {  return sProvState;  }
			set  {  sProvState = value;  }
		}

		public string ProductName 
		{
			get  {  return sProductName;  }
			set  {  sProductName = value;  }
		}

		public int ProductID 
		{
			get  {  return iProductID;  }
			set  {  iProductID = value;  }
		}

		public int NewProductID 
		{
			get  {  return iNewProductID;  }
			set  {  iNewProductID = value;  }
		}

		public string ProductVersion
		{
			get  {  return sProductVersion;  }
			set  {  sProductVersion = value;  }
		}

		public int ProductLevelNum 
		{
			get  {  return iProductLevelNum;  }
			set  {  iProductLevelNum = value;  }
		}

		public int ComponentID
		{
			get  {  return iComponentID;  }
			set  {  iComponentID = value;  }
		}

		public DateTime ExpiryDate
		{
			get  {  return sExpiryDate;  }
			set  {  sExpiryDate = value;  }
		}

		public int LicenceCount
		{
			get  {  return iLicenceCount;  }
			set  {  iLicenceCount = value;  }
		}

		public DateTime LastRunDate
		{
			get  {  return sLastRunDate;  }
			set  {  sLastRunDate = value;  }
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Convert.ToBoolean on a count is true for any nonzero value. For example, one table with
		/// 0 rows gives true &amp;&amp; false, so the result is false. Only the first table's rows
		/// are counted, and any further tables are ignored.
		/// </summary>
		private static bool HasData(DataSet dsDataSet)
		{
			if(Convert.ToBoolean(dsDataSet.Tables.Count)
				&& Convert.ToBoolean(dsDataSet.Tables[0].Rows.Count) )
				return true;
			else
				return false;
		}

		#endregion
		//constructor
		public CustomerLicenceDetail()
		{
		}

		//destructor
		~CustomerLicenceDetail()
		{
		}


		#region Data Helpers
		/// <summary>
		/// DBNull gives an empty string. A C# null also ends up empty, because
		/// Convert.ToString(null) returns String.Empty. A conversion failure is caught and also
		/// yields an empty string.
		/// </summary>
		private string EmptyStringIfNullValue(object value)
		{
			try
			{	string	returnValue;
				
				if(value != DBNull.Value)
					returnValue = Convert.ToString(value);
				else
					returnValue = String.Empty;

				return returnValue;
			}
			catch(Exception)
			{
				return String.Empty;
			}
		}
		/// <summary>
		/// DBNull or an unparsable value, such as "abc" caught as a FormatException, gives
		/// NULL_DATE. A C# null instead passes the DBNull test, and Convert.ToDateTime(null)
		/// returns DateTime.MinValue rather than NULL_DATE.
		/// </summary>
		private DateTime NullDateIfNullValue(object value)
		{
			try
			{	DateTime	returnValue;
				
				if(value != DBNull.Value)
					returnValue = Convert.ToDateTime(value);
				else
					returnValue = NULL_DATE;

				return returnValue;
			}
			catch(Exception)
			{
				return NULL_DATE;
			}
		}
		/// <summary>
		/// DBNull and unconvertible input both give 0. Numeric values are converted by
		/// Convert.ToInt32, so "12" becomes 12 and a double of 2.5 rounds half to even, giving 2.
		/// </summary>
		private int ZeroIfNullValue(object value)
		{
			try
			{	int	returnValue;
				
				if(value != DBNull.Value)
					returnValue = Convert.ToInt32(value);
				else
					returnValue = 0;

				return returnValue;
			}
			catch(Exception)
			{
				return 0;
			}
		}
		#endregion

		#region Common Business Methods
		/// <summary>
		/// Uses whatever host Entity.IPAddress already holds. The order matters: the gateway's
		/// Check runs before GetBent, and Entity.Bent is assigned from the gateway before
		/// Entity.Initiate and Entity.Connect run.
		/// </summary>
		public void InitConnect()  
		{
			NewGateway ngAgent = new NewGateway ();
			String strUri="http://"+Entity.IPAddress+"/NewGateway/NewGateway.asmx" ;
			ngAgent.Url=strUri ;				
			ngAgent.Check("YOUR_GATEWAY_KEY");
			Entity.Bent = ngAgent.GetBent () ;			
			Entity.Initiate();
			Entity.Connect(); 
			ngAgent=null ;
		}

		/// <summary>
		/// Same sequence as the parameterless overload, but it first stores sIPAddress in
		/// Entity.IPAddress, so a later call to InitConnect() reaches the same host.
		/// </summary>
		public void InitConnect(string sIPAddress)  
		{
			NewGateway ngAgent = new NewGateway ();
			String strUri="http://"+sIPAddress+"/NewGateway/NewGateway.asmx" ;
			ngAgent.Url=strUri ;				
			Entity.IPAddress = sIPAddress ;
			ngAgent.Check("YOUR_GATEWAY_KEY");
			Entity.Bent = ngAgent.GetBent () ;			
			Entity.Initiate();
			Entity.Connect(); 
			ngAgent=null ;
		}

		/// <summary>
		/// Undoes InitConnect: Entity.Disconnect runs before Entity.Terminate.
		/// </summary>
		public void Terminate()  
		{
			Entity.Disconnect();
			Entity.Terminate();			
		}
		#endregion

		#region Common Database Methods

		private void SetGetParamsBySelection()
		{
			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@StartDate";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.DateTime;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 2;

			Entity.SqlParamIn.Value				= DBNull.Value;

			if(StartDate !=  NULL_DATE)
				Entity.SqlParamIn.Value				= sStartDate;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@EndDate";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.DateTime;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 2;

			Entity.SqlParamIn.Value				= DBNull.Value;

			if(EndDate !=  NULL_DATE )
				Entity.SqlParamIn.Value				= sEndDate;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@DealerName";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.NText;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 100;

			if(DealerName == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= DealerName;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@CustomerID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;

			if(CustomerID== -1)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= CustomerID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ProductID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;

			if(ProductID== -1)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= ProductID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@MachineID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.NText;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 30;

			if(MachineID == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= MachineID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
		}

		/// <summary>
		/// Takes the key as an argument rather than reading the field. The value is sent unchanged,
		/// so an empty key goes to the procedure as an empty string, not DBNull.
		/// </summary>
		private void SetGetParamsByID(string sKeyDCID)
		{
			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@KeyDCID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.NText;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 50;
			Entity.SqlParamIn.Value				= sKeyDCID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
		}

		/// <summary>
		/// Adds eleven parameters for LicenceDetail_Update. Only DealerName, MachineID and Password
		/// (when empty) and CustomerID (when -1) become DBNull. IsGUID, NewCustomer, ProductID,
		/// NewProductID, ExpiryDate and LicenceCount are sent as they stand, so an untouched record
		/// sends -1 for the IDs and NULL_DATE as its expiry. VarChar sizes follow the current
		/// string lengths.
		/// </summary>
		private void SetUpdateParams()
		{
			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@KeyDCID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= KeyDCID.Length;
			Entity.SqlParamIn.Value				= KeyDCID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@IsGUID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Bit;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= IsGUID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@DealerName";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= DealerName.Length;

			if(DealerName == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= DealerName;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@CustomerID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;

			if(CustomerID== -1)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= CustomerID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@NewCustomer";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Bit;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= NewCustomer;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);


			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ProductID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= ProductID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@NewProductID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= NewProductID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ExpiryDate";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.DateTime;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 2;
			Entity.SqlParamIn.Value				= ExpiryDate;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@LicenceCount";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= LicenceCount;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@MachineID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= MachineID.Length;

			if(MachineID == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= MachineID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@Password";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= Password.Length;

			if(Password == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= Password;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
		}

		/// <summary>
		/// Validates before touching the command and returns false without adding any parameter.
		/// For example, GUIDCount 5, DealerName "" and ProductID 3 gives false. On success it adds
		/// eight parameters, with the same empty-string-to-DBNull rule for MachineID and Password
		/// as the update builder.
		/// </summary>
		private bool SetMultipleGUIDCreate_Params()
		{
			if((GUIDCount <= 0) || (String.IsNullOrEmpty(DealerName)) || (ProductID <=0))
				return false;

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@GUIDCount";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= GUIDCount;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
			
			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@DealerName";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= DealerName.Length;
			Entity.SqlParamIn.Value				= DealerName;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ProductID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= ProductID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@CustomerID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= CustomerID;

			if(CustomerID <= 0)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= CustomerID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ExpiryDate";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.DateTime;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 2;
			Entity.SqlParamIn.Value				= ExpiryDate;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@LicenceCount";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= LicenceCount;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@MachineID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= MachineID.Length;

			if(MachineID == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= MachineID;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@Password";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= Password.Length;

			if(Password == String.Empty)
				Entity.SqlParamIn.Value				= DBNull.Value;
			else
				Entity.SqlParamIn.Value				= Password;

			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
			return true;
		}


		/// <summary>
		/// Both the key and ProductID are sent unchanged, with no DBNull mapping.
		/// </summary>
		private void SetDeleteParams()
		{
			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@KeyDCID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= KeyDCID.Length;
			Entity.SqlParamIn.Value				= KeyDCID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

			Entity.SqlParamIn					= new SqlParameter();
			Entity.SqlParamIn.ParameterName		= "@ProductID";
			Entity.SqlParamIn.SqlDbType			= SqlDbType.Int;
			Entity.SqlParamIn.Direction			= ParameterDirection.Input;
			Entity.SqlParamIn.Size				= 1;
			Entity.SqlParamIn.Value				= ProductID;
			Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);
		}
		/// <summary>
		/// Order: name the procedure, prepare the command, add the key, Fill, then copy rows into
		/// Me. StoredProcedure is reset to null only on success. The return value is read from the
		/// parameter that Entity.RowCount selects, after Fill. Any failure reaches the caller as a
		/// plain Exception carrying only the original message, without the original type or stack
		/// trace.
		/// </summary>
		public int GetAllByID()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetailByID_Get";
				Entity.Cmd();

				SetGetParamsByID(sKeyDCID);
				Entity.Fill();
				Clone();

				Entity.StoredProcedure	= null;
				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.RowCount].Value);

			}
			catch(Exception exception)
			{	
				throw new Exception(exception.Message);
			}
		}

		/// <summary>
		/// Same flow as GetAllByID, but with the six selection filters. Rows are copied by
		/// Clone_GetBySelectionResult, which tolerates DBNull in most columns.
		/// </summary>
		public int GetBySelection()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetail_Get";
				Entity.Cmd();

				SetGetParamsBySelection();
				Entity.Fill();
				Clone_GetBySelectionResult();

				Entity.StoredProcedure	= null;
				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.RowCount].Value);

			}
			catch(Exception exception)
			{	
				throw new Exception(exception.Message);
			}
		}

		/// <summary>
		/// Runs the update inside a transaction begun on Entity.ConObj. The transaction is attached
		/// to CmdObj before Entity.Cmd() runs and the parameters are added. On failure it is rolled
		/// back when it is still pending.
		/// </summary>
		public int Update()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetail_Update";
				Entity.TransActObj = Entity.ConObj.BeginTransaction();
				Entity.CmdObj.Transaction = Entity.TransActObj;

				Entity.Cmd();

				SetUpdateParams();
				Entity.Execute();

				Entity.StoredProcedure	= null;
				Entity.TransActObj.Commit();

				// The return value is read after Commit, from the parameter that Entity.RowCount
				// selects.
				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.RowCount].Value);
			}
			catch(Exception exception)
			{
				if(Entity.TransActObj != null && Entity.TransActObj.Connection != null)
					Entity.TransActObj.Rollback();

				throw new Exception(exception.Message);
			}
		}

		/// <summary>
		/// Validation runs after the transaction has begun. A failed check throws inside the try,
		/// so the catch rolls back and rethrows the same message. Fill is used because the
		/// procedure returns the new GUIDs as rows. Commit comes after Clone_GetGUIDListResult, so
		/// an error while copying those rows also rolls back the created GUIDs.
		/// </summary>
		public int Create_Multiple_GUIDs()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetail_Create_Multiple_GUIDs";
				Entity.TransActObj = Entity.ConObj.BeginTransaction();
				Entity.CmdObj.Transaction = Entity.TransActObj;

				Entity.Cmd();

				if(!SetMultipleGUIDCreate_Params())
					throw new Exception("GUIDCount and ProductID must be above 0 and DealerName must be set.");
				Entity.Fill();
				Clone_GetGUIDListResult();

				Entity.TransActObj.Commit();
				Entity.StoredProcedure	= null;

				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.RowCount].Value);
			}
			catch(Exception exception)
			{
				// SqlTransaction.Connection is null once the transaction has been committed or
				// rolled back. An exception after Commit, such as one while reading the return
				// value, therefore skips Rollback.
				if(Entity.TransActObj != null && Entity.TransActObj.Connection != null)
					Entity.TransActObj.Rollback();

				throw new Exception(exception.Message);
			}
		}
		/// <summary>
		/// Runs in its own transaction like Update. Unlike the read and update calls, it returns
		/// the parameter that Entity.Output selects, not Entity.RowCount.
		/// </summary>
		public int Delete()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetail_Delete";
				Entity.TransActObj = Entity.ConObj.BeginTransaction();
				Entity.CmdObj.Transaction = Entity.TransActObj;

				Entity.Cmd();

				SetDeleteParams();

				Entity.Execute();

				Entity.StoredProcedure	= null;
				Entity.TransActObj.Commit();

				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);
			}
			catch(Exception exception)
			{
				if(Entity.TransActObj != null && Entity.TransActObj.Connection != null)
					Entity.TransActObj.Rollback();

				throw new Exception(exception.Message);
			}
		}
		/// <summary>
		/// Runs without a transaction or any DataSet copy. It adds its single key parameter inline
		/// and returns the parameter that Entity.Output selects after Execute.
		/// </summary>
		public int Lookup()
		{
			try
			{
				Entity.StoredProcedure	= "LicenceDetail_Lookup";
				Entity.Cmd();

				Entity.SqlParamIn					= new SqlParameter();
				Entity.SqlParamIn.ParameterName		= "@KeyDCID";
				Entity.SqlParamIn.SqlDbType			= SqlDbType.VarChar;
				Entity.SqlParamIn.Direction			= ParameterDirection.Input;
				Entity.SqlParamIn.Size				= KeyDCID.Length;
				Entity.SqlParamIn.Value				= KeyDCID;
				Entity.CmdObj.Parameters.Add(Entity.SqlParamIn);

				Entity.Execute();

				Entity.StoredProcedure	= null;
					
				return Convert.ToInt32(Entity.CmdObj.Parameters[Entity.Output].Value);

			}
			catch(Exception exception)
			{	
				throw new Exception(exception.Message);
			}
		}
		#endregion

		#region Clone Routine
		/// <summary>
		/// Fills Me with one new record per row of the first table of Entity.DataSetObj. With no
		/// table or no rows, Me is set to null, so no earlier result stays in place. Every
		/// column named below must exist, or Columns[...] returns null and the ordinal lookup
		/// throws. Only CustomerID, LastRunDate, ComponentID, MachineID and Password are guarded
		/// against DBNull. For the other columns, Convert.ToInt32, ToBoolean and ToDateTime throw
		/// on DBNull, while Convert.ToString yields an empty string.
		/// </summary>
		private void Clone()
		{
			Me	= null;

			if (!HasData(Entity.DataSetObj))
				return; 
            
			Me	= new CustomerLicenceDetail[Entity.DataSetObj.Tables[0].Rows.Count];    

			for(int i=0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
			{	
				Me[i] = new CustomerLicenceDetail();
				Me[i].KeyDCID			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["KeyDCID"].Ordinal]);
				Me[i].IsGUID			=	Convert.ToBoolean(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["IsGUID"].Ordinal]); 
				Me[i].DealerName		=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["DealerName"].Ordinal]);

				// A null customer becomes -1 here, which SetUpdateParams sends as DBNull.
				Me[i].CustomerID		=   -1;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerID"].Ordinal] != DBNull.Value)
					Me[i].CustomerID		=	Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerID"].Ordinal]);

				Me[i].CustomerName		=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerName"].Ordinal]);
				Me[i].City				=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["City"].Ordinal]);
				Me[i].ProvState			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProvStateCode"].Ordinal]);
				Me[i].ProductID			=	Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductID"].Ordinal]);
				Me[i].ProductName		=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductName"].Ordinal]);
				Me[i].ProductVersion	=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductVerNum"].Ordinal]);
				Me[i].ProductLevelNum	=	Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductLevelNum"].Ordinal]);
				Me[i].ExpiryDate		=	Convert.ToDateTime(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ExpiryDate"].Ordinal]);
				Me[i].LicenceCount		=	Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LicenceCount"].Ordinal]);
			
				Me[i].LastRunDate		=   NULL_DATE;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LastRunDate"].Ordinal] != DBNull.Value)
					Me[i].LastRunDate		=	Convert.ToDateTime(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LastRunDate"].Ordinal]);

				Me[i].ComponentID		=   0;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ComponentID"].Ordinal] != DBNull.Value)
					Me[i].ComponentID		=	Convert.ToInt32(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ComponentID"].Ordinal]);

				Me[i].MachineID			=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["MachineID"].Ordinal] != DBNull.Value)
					Me[i].MachineID			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["MachineID"].Ordinal]);

				Me[i].Password			=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["Password"].Ordinal] != DBNull.Value)
					Me[i].Password			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["Password"].Ordinal]);
			}
		}

		private void Clone_GetBySelectionResult()
		{
			Me	= null;

			if (!HasData(Entity.DataSetObj))
				return; 
            
			Me	= new CustomerLicenceDetail[Entity.DataSetObj.Tables[0].Rows.Count];    

			for(int i=0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
			{	
				Me[i] = new CustomerLicenceDetail();
				Me[i].KeyDCID			=	EmptyStringIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["KeyDCID"].Ordinal]);
				Me[i].CustomerName		=	EmptyStringIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["CustomerName"].Ordinal]);
				Me[i].City				=	EmptyStringIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["City"].Ordinal]);
				Me[i].ProvState			=	EmptyStringIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProvStateCode"].Ordinal]);
				Me[i].ProductName		=	EmptyStringIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductName"].Ordinal]);
				// A DBNull or unparsable expiry becomes NULL_DATE and a DBNull LicenceCount
				// becomes 0, where Clone would throw instead.
				Me[i].ExpiryDate		=	NullDateIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ExpiryDate"].Ordinal]);
				Me[i].LicenceCount		=	ZeroIfNullValue(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LicenceCount"].Ordinal]);
				
				Me[i].DealerName		=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["DealerName"].Ordinal] != DBNull.Value)
					Me[i].DealerName		=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["DealerName"].Ordinal]);

				Me[i].LastRunDate		=   NULL_DATE;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LastRunDate"].Ordinal] != DBNull.Value)
					Me[i].LastRunDate		=	Convert.ToDateTime(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["LastRunDate"].Ordinal]);

				Me[i].MachineID			=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["MachineID"].Ordinal] != DBNull.Value)
					Me[i].MachineID			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["MachineID"].Ordinal]);

				Me[i].Password			=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["Password"].Ordinal] != DBNull.Value)
					Me[i].Password			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["Password"].Ordinal]);

				// Unlike the "0.0.0" field default, a DBNull version becomes an empty string here.
				Me[i].ProductVersion			=   String.Empty;

				if(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductVerNum"].Ordinal] != DBNull.Value)
					Me[i].ProductVersion			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["ProductVerNum"].Ordinal]);
			}
		}

		/// <summary>
		/// Unlike the other clone routines, this one does not clear Me first. With no table or no
		/// rows, Me keeps the array from the previous call. Otherwise Me gets one record per row of
		/// the first table.
		/// </summary>
		private void Clone_GetGUIDListResult()
		{
			if (!HasData(Entity.DataSetObj))
				return; 
            
			Me	= new CustomerLicenceDetail[Entity.DataSetObj.Tables[0].Rows.Count];    

			for(int i=0; i < Entity.DataSetObj.Tables[0].Rows.Count; i++)
			{	
				Me[i] = new CustomerLicenceDetail();
				// Only the key is filled, from the NewGUID column. IsGUID and every other field
				// keep the defaults of a new instance.
				Me[i].KeyDCID			=	Convert.ToString(Entity.DataSetObj.Tables[0].Rows[i].ItemArray[Entity.DataSetObj.Tables[0].Columns["NewGUID"].Ordinal]);
			}
		}

		#endregion
	}
}
