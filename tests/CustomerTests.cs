using System;
using DataProvider;
using Xunit;

public class CustomerTests : IDisposable
{
    private readonly string sTag = Guid.NewGuid().ToString("N").Substring(0, 8);

    public CustomerTests()
    {
        new Customer().InitConnect();
    }

    public void Dispose()
    {
        new Customer().Terminate();
    }

    private Customer NewCustomer(string sName, string sCity)
    {
        Customer cuCustomer = new Customer();
        cuCustomer.Name = sTag + " " + sName;
        cuCustomer.AddressLine1 = "1 High St";
        cuCustomer.AddressLine2 = "Unit 4";
        cuCustomer.City = sCity;
        cuCustomer.PostCode = "LS1 1AA";
        cuCustomer.ProvState = "WY";
        cuCustomer.Country = "UK";
        cuCustomer.ID = cuCustomer.Create();
        return cuCustomer;
    }

    [Fact]
    public void CreatedCustomersAreListedByNameAndLoadedByID()
    {
        Customer cuFirst = NewCustomer("Acme Tools", "Leeds");
        Customer cuSecond = NewCustomer("Acme Parts", "York");
        NewCustomer("Other Ltd", "Hull");

        string sName = sTag + " Acme";
        Customer cuList = new Customer();
        Assert.Equal(2, cuList.Get(ref sName));
        Assert.Equal(2, cuList.Me.Length);
        Assert.Contains(cuList.Me, c => c.ID == cuSecond.ID && c.City == "York" && c.PostCode == "LS1 1AA" && c.ProvState == "WY");
        sName = sTag + " Nobody";
        Assert.Equal(0, cuList.Get(ref sName));
        Assert.Null(cuList.Me);

        Customer cuOne = new Customer();
        Assert.Equal(1, cuOne.Get(cuFirst.ID));
        Assert.Equal((cuFirst.Name, "1 High St", "Unit 4", "Leeds", "UK"),
            (cuOne.Me[0].Name, cuOne.Me[0].AddressLine1, cuOne.Me[0].AddressLine2, cuOne.Me[0].City, cuOne.Me[0].Country));
    }

    [Fact]
    public void UpdateChangesThatCustomerOnly()
    {
        Customer cuFirst = NewCustomer("Acme Tools", "Leeds");
        Customer cuSecond = NewCustomer("Acme Parts", "York");

        cuFirst.City = "Bradford";
        Assert.Equal(1, cuFirst.Update());

        Customer cuRead = new Customer();
        cuRead.Get(cuFirst.ID);
        Assert.Equal("Bradford", cuRead.Me[0].City);
        cuRead.Get(cuSecond.ID);
        Assert.Equal("York", cuRead.Me[0].City);
    }

    [Fact]
    public void LookupFindsTheCustomerOfThatNameCityAndCountryElseZero()
    {
        NewCustomer("Acme Tools", "Leeds");
        Customer cuSecond = NewCustomer("Acme Tools", "York");

        Customer cuLookup = new Customer();
        cuLookup.Name = cuSecond.Name;
        cuLookup.City = "York";
        cuLookup.Country = "UK";
        Assert.Equal(cuSecond.ID, cuLookup.Lookup());

        cuLookup.City = "Hull";
        Assert.Equal(0, cuLookup.Lookup());
    }

    [Fact]
    public void DeleteRemovesThatCustomerOnly()
    {
        Customer cuFirst = NewCustomer("Acme Tools", "Leeds");
        Customer cuSecond = NewCustomer("Acme Parts", "York");

        Assert.Equal(1, cuFirst.Delete());

        Customer cuRead = new Customer();
        Assert.Equal(0, cuRead.Get(cuFirst.ID));
        Assert.Null(cuRead.Me);
        Assert.Equal(1, cuRead.Get(cuSecond.ID));
    }

    [Fact]
    public void WebSignUpSendsEmptyAddressLinesAsNullAndKeepsTheEmail()
    {
        Customer cuWeb = new Customer();
        cuWeb.Name = sTag + " Web";
        cuWeb.AddressLine1 = "";
        cuWeb.AddressLine2 = null;
        cuWeb.City = "York";
        cuWeb.Country = "UK";
        cuWeb.EmailAddress = "web@example.org";
        int iID = cuWeb.CreateWebBasedDetail();

        Assert.Equal("1 1 web@example.org", Convert.ToString(Database.Run(
            "SELECT CONCAT_WS(' ', AddressLine1 IS NULL, AddressLine2 IS NULL, EmailAddress) FROM Customer WHERE CustomerID = @p0", iID)));
    }

    [Fact]
    public void ProductLicensesExistOnlyWhenTheCustomerHoldsALicence()
    {
        Customer cuCustomer = NewCustomer("Acme Tools", "Leeds");
        Assert.False(cuCustomer.ProductLicensesExist());

        Database.AddLicence("CUST-" + sTag, 2, cuCustomer.ID, new DateTime(2027, 1, 1), 1);
        Assert.True(cuCustomer.ProductLicensesExist());
    }
}
