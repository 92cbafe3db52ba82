using System;
using DataProvider;
using Xunit;

public class LicenceTests : IDisposable
{
    private readonly string sDealer = "Dealer " + Guid.NewGuid().ToString("N").Substring(0, 8);

    public LicenceTests()
    {
        new CustomerLicenceDetail().InitConnect("localhost");
    }

    public void Dispose()
    {
        new CustomerLicenceDetail().Terminate();
    }

    private CustomerLicenceDetail[] Issue(int iCount, int iProductID, int iCustomerID, DateTime dtExpiry, string sMachineID)
    {
        CustomerLicenceDetail cldIssue = new CustomerLicenceDetail();
        cldIssue.GUIDCount = iCount;
        cldIssue.DealerName = sDealer;
        cldIssue.ProductID = iProductID;
        cldIssue.CustomerID = iCustomerID;
        cldIssue.ExpiryDate = dtExpiry;
        cldIssue.LicenceCount = 5;
        cldIssue.MachineID = sMachineID;
        Assert.Equal(iCount, cldIssue.Create_Multiple_GUIDs());
        return cldIssue.Me;
    }

    private static CustomerLicenceDetail Read(string sKeyDCID)
    {
        CustomerLicenceDetail cldKey = new CustomerLicenceDetail();
        cldKey.KeyDCID = sKeyDCID;
        Assert.Equal(1, cldKey.GetAllByID());
        return cldKey.Me[0];
    }

    private static int NewCustomer()
    {
        Customer cuCustomer = new Customer();
        cuCustomer.Name = "Licensee";
        cuCustomer.City = "Leeds";
        cuCustomer.ProvState = "WY";
        return cuCustomer.Create();
    }

    [Fact]
    public void IssuedGuidKeysAreReadBackByID()
    {
        int iCustomerID = NewCustomer();
        CustomerLicenceDetail[] arrKeys = Issue(2, 1, iCustomerID, new DateTime(2027, 6, 30), "");
        Assert.NotEqual(arrKeys[0].KeyDCID, arrKeys[1].KeyDCID);

        CustomerLicenceDetail cldRead = Read(arrKeys[1].KeyDCID);
        Assert.Equal((true, sDealer, iCustomerID, "Licensee", "Leeds", "WY"),
            (cldRead.IsGUID, cldRead.DealerName, cldRead.CustomerID, cldRead.CustomerName, cldRead.City, cldRead.ProvState));
        Assert.Equal((1, "Pro Suite", "2.1.0", 3, 1, new DateTime(2027, 6, 30), 5, CustomerLicenceDetail.NULL_DATE, ""),
            (cldRead.ProductID, cldRead.ProductName, cldRead.ProductVersion, cldRead.ProductLevelNum, cldRead.ComponentID,
             cldRead.ExpiryDate, cldRead.LicenceCount, cldRead.LastRunDate, cldRead.MachineID));
    }

    [Fact]
    public void SelectionAppliesEachFilterAndMatchesAllWhenNoneIsSet()
    {
        int iCustomerID = NewCustomer();
        Issue(2, 1, -1, new DateTime(2027, 6, 30), "");
        string sLast = Issue(1, 2, iCustomerID, new DateTime(2028, 6, 30), "M-" + sDealer)[0].KeyDCID;

        CustomerLicenceDetail cldAll = new CustomerLicenceDetail();
        Assert.Equal(Convert.ToInt32(Database.Run("SELECT COUNT(*) FROM LicenceDetail")), cldAll.GetBySelection());
        cldAll.DealerName = "No " + sDealer;
        Assert.Equal(0, cldAll.GetBySelection());
        Assert.Null(cldAll.Me);

        Func<Action<CustomerLicenceDetail>, string> Select = actFilter =>
        {
            CustomerLicenceDetail cldSelect = new CustomerLicenceDetail();
            actFilter(cldSelect);
            return cldSelect.GetBySelection() + " " + (cldSelect.Me == null ? "" : cldSelect.Me[0].KeyDCID);
        };
        Assert.StartsWith("3 ", Select(c => c.DealerName = sDealer));
        Assert.Equal("1 " + sLast, Select(c => c.CustomerID = iCustomerID));
        Assert.Equal("1 " + sLast, Select(c => c.MachineID = "M-" + sDealer));
        Assert.Equal("1 " + sLast, Select(c => { c.DealerName = sDealer; c.ProductID = 2; }));
        Assert.Equal("1 " + sLast, Select(c => { c.DealerName = sDealer; c.StartDate = new DateTime(2028, 1, 1); }));
        Assert.StartsWith("2 ", Select(c => { c.DealerName = sDealer; c.EndDate = new DateTime(2027, 12, 31); }));
    }

    [Fact]
    public void UpdateChangesTheLicenceAndMovesItToAnotherProduct()
    {
        CustomerLicenceDetail[] arrKeys = Issue(2, 1, NewCustomer(), new DateTime(2027, 6, 30), "");
        CustomerLicenceDetail cldLicence = Read(arrKeys[0].KeyDCID);
        cldLicence.LicenceCount = 9;
        cldLicence.NewProductID = 3;
        Assert.Equal(1, cldLicence.Update());

        CustomerLicenceDetail cldMoved = Read(arrKeys[0].KeyDCID);
        Assert.Equal((3, 9), (cldMoved.ProductID, cldMoved.LicenceCount));
        CustomerLicenceDetail cldOther = Read(arrKeys[1].KeyDCID);
        Assert.Equal((1, 5), (cldOther.ProductID, cldOther.LicenceCount));
    }

    [Fact]
    public void UpdateOfALicenceWithoutACustomerLeavesItWithoutOne()
    {
        CustomerLicenceDetail cldLicence = Read(Issue(1, 2, -1, new DateTime(2027, 6, 30), "")[0].KeyDCID);
        Assert.Equal(-1, cldLicence.CustomerID);
        cldLicence.LicenceCount = 7;
        Assert.Equal(1, cldLicence.Update());

        CustomerLicenceDetail cldRead = Read(cldLicence.KeyDCID);
        Assert.Equal((-1, 7), (cldRead.CustomerID, cldRead.LicenceCount));
    }

    [Fact]
    public void LookupCountsAKeysLicencesAndDeleteRemovesOne()
    {
        string sKeyDCID = Issue(1, 1, -1, new DateTime(2027, 6, 30), "")[0].KeyDCID;
        Database.AddLicence(sKeyDCID, 2, null, new DateTime(2027, 6, 30), 1);
        CustomerLicenceDetail cldKey = new CustomerLicenceDetail();
        cldKey.KeyDCID = sKeyDCID;
        Assert.Equal(2, cldKey.Lookup());

        cldKey.ProductID = 1;
        Assert.Equal(1, cldKey.Delete());
        Assert.Equal(1, cldKey.Lookup());
        Assert.Equal(2, Read(sKeyDCID).ProductID);

        Assert.Equal(1, cldKey.GetAllByID());
        cldKey.KeyDCID = "NO-SUCH-KEY";
        Assert.Equal(0, cldKey.Lookup());
        Assert.Equal(0, cldKey.GetAllByID());
        Assert.Null(cldKey.Me);
    }

    [Fact]
    public void GuidCountZeroThrowsCreatesNothingAndRollsBack()
    {
        CustomerLicenceDetail cldIssue = new CustomerLicenceDetail();
        cldIssue.DealerName = sDealer;
        cldIssue.ProductID = 1;
        Assert.ThrowsAny<Exception>(() => cldIssue.Create_Multiple_GUIDs());

        Assert.Equal(0L, Database.Run("SELECT COUNT(*) FROM LicenceDetail WHERE DealerName = @p0", sDealer));
        Assert.Single(Issue(1, 1, -1, new DateTime(2027, 6, 30), ""));
    }
}
