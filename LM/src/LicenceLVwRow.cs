using System;
namespace LM
{
    /// <summary>
    /// This class reads in a list of Licence objects and populates the 
    /// items and sub items of a list view.
    /// </summary>
    public class LicenceLVwRow
    {
        /// <summary>
        /// This is the only data member of the class and it contains the Licence object show in a row of a List View.
        /// </summary>
        private DataProvider.LicenceKeyDetail theLicence;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LicenceLVwRow()
        {
            // A row made this way binds a new licence record of its own.
            theLicence = new DataProvider.LicenceKeyDetail();
        }

        /// <summary>
        /// An alternative constructor that accepts a LicenceKeyDetail object as parameter.  
        /// If the licence key is previoulsy bound then this constructor can be used to 
        /// set up the data opbject that will be shown in the relavant row of the List View.
        /// </summary>
        /// <param name="licence"></param>
        public LicenceLVwRow(DataProvider.LicenceKeyDetail licence)
        {
            // The row keeps the reference it is given, so later setter calls change that same
            // licence record.
            theLicence = licence;
        }

        /// <summary>
        /// This method returns the LicenceKeyDetail object bound to the object.
        /// </summary>
        /// <returns> The object of type LicenceKeyDetail that is bound to this object</returns>
        public DataProvider.LicenceKeyDetail GetLicence()
        {            
            // Callers get the bound instance itself, including any component name already cut by
            // IsEqual.
            return theLicence;
        }

        /// <summary>
        /// Propert for getting or setting the Product name.  This property trims the string passed to is to remove
        /// trailing blanks. 
        /// </summary>
        public string ProductName
        {
            get
            {
                // Every accessor reads or writes through theLicence.
                return theLicence.ProductName;
            }
            set
            {
                // Trim the property string prior to storing it in the bound 
                // LicenceKeyDetail instance. Inner spaces stay, so "Pro Suite " is stored as
                // "Pro Suite". A null value throws here before the bound licence is touched.
                theLicence.ProductName = value.TrimEnd();
            }
        }

        /// <summary>
        /// Property for getting or setting the Product Version.  This method does not perform any validation on the input string.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return theLicence.ProductVersion;
            }
            set
            {
                // Set the value in the LicenceKeyDetail bound instance.
                theLicence.ProductVersion = value;
            }
        }

        /// <summary>
        /// Property for getting of setting the ProductLevel.  This method does not perform any validation on the integer value being set to the property.
        /// </summary>
        public int ProductLevel
        {
            get
            {
                return theLicence.ProductLevel;
            }
            set
            {
                theLicence.ProductLevel = value;
            }
        }

        /// <summary>
        /// Property for getting of setting the ComponentName.  This method does not perform any validation on the input string.
        /// </summary>
        public string ComponentName
        {
            get 
            { 
                return theLicence.ComponentName;
            }
            set
            {                
                theLicence.ComponentName = value;
               
            }
        }

        /// <summary>
        /// Property for getting or setting the Expiry Date of the product.  This method does not perform any validation
        /// of the date value passed as the input parameter.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {                 
                // Expiry is compared with DateTime equality in IsDifferent, so any change in the
                // time of day counts as a different licence.
                return theLicence.ExpiryDate;
            }
            set
            {
                theLicence.ExpiryDate = value;
            } 
        }

        /// <summary>
        /// Property for getting or setting the LicenceCount.  This method does not perform any validation of the integer passes as the method parameter.
        /// </summary>
        public int LicenceCount
        {
            get
            {
                return theLicence.LicenceCount;
            }
            set
            {
                theLicence.LicenceCount = value;
            }
        }
  

        /// <summary>
        /// This method compares three items with the correspodning items of the Licence bound to this object.  This method
        /// also does the necessary clean up of the component name.  The DLL that reads the Feature Codes returns a string
        /// that contains NULL characters in an array and runs off to the end of the array.  For this reason a crude cleaning
        /// mechanism is used - the component name is cut at the first NULL character.
        /// 
        /// This method performs the comparison for the following items
        /// <c>ProductName</c>
        /// <c>ProductLevel</c>
        /// <c>ComponentName</c>
        /// </summary>
        /// <param name="otherProductName"></param>
        /// <param name="otherProductLevel"></param>
        /// <param name="otherComponentName"></param>
        /// <returns> <c>true</c> if 
        /// <c>otherProductName</c> = ProductName 
        /// <c>otherProductLevel</c> = ProductLevel
        /// <c>otherComponentName</c> = ComponentName
        /// </returns>
        public bool IsEqual( ref string otherProductName, ref int otherProductLevel, ref string otherComponentName)
        {
            // Clean up
            int iPos1;
            // Only the bound licence's component name is cut at the first NUL, and the cut is
            // stored back, so calling this method changes the bound record. The other component
            // name is compared as passed.
            iPos1 = theLicence.ComponentName.IndexOf('\0');
            // A NUL at index 0 is cut too, leaving an empty component name.
            if (iPos1 >= 0)
            {
                // Substring(0, iPos1) keeps the characters before the NUL, e.g. "ABC\0\0\0"
                // becomes "ABC".
                theLicence.ComponentName = theLicence.ComponentName.Substring(0, iPos1);
            }

            // Return true if the two objects are equal - next do a string comparison of the sComponentName strings after converting 
            // both strings to upper case. These strings can sometimes contains corrupted bytes that are not strictly printable 
            // characters even though the IDE displays them as printable characters.  
            return ((otherProductName.Trim().ToUpper() == theLicence.ProductName.Trim().ToUpper())
                && (otherProductLevel == theLicence.ProductLevel)
                && (otherComponentName.Trim().ToUpper() == theLicence.ComponentName.Trim().ToUpper()));
        }

        /// <summary>
        /// This method checks whether the bound object is different from the three parameters.  It performs a comparison
        /// of the product version, expiry date and licence count.
        /// </summary>
        /// <param name="sOtherProductVersion"></param>
        /// <param name="dtOtherExpiryDate"></param>
        /// <param name="iOtherLicenceCount"></param>
        /// <returns> This method returns <c>false</c> if the objects are equal</returns>
        public bool IsDifferent( ref string sOtherProductVersion, ref DateTime dtOtherExpiryDate, ref int iOtherLicenceCount)
        {   
            // The return value is false if the version, expiry date and licence count are the same as the new parameters.
            return((sOtherProductVersion.Trim() != theLicence.ProductVersion.Trim())
                || (dtOtherExpiryDate != theLicence.ExpiryDate)
                || (iOtherLicenceCount != theLicence.LicenceCount));
        }
    }
}
