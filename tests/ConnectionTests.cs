using System;
using DataProvider;
using LM;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void EachClassConnectsThroughTheGatewayAndTerminates()
    {
        new CustomerLicenceDetail().InitConnect("localhost");
        Assert.Equal("localhost", Entity.IPAddress);
        Assert.Equal(System.Data.ConnectionState.Open, Entity.ConObj.State);
        new CustomerLicenceDetail().Terminate();
        Assert.Null(Entity.ConObj);

        Action[] arrConnects = { new Customer().InitConnect, new Product().InitConnect, new LicenceKeyDetail().InitConnect, new CustomerLicenceDetail().InitConnect };
        foreach (Action actConnect in arrConnects)
        {
            actConnect();
            Product prProducts = new Product();
            Assert.Equal(3, prProducts.GetAll());
            prProducts.Terminate();
        }
    }

    [Fact]
    public void ProductGetAllListsTheShippedProducts()
    {
        Product prProducts = new Product();
        prProducts.InitConnect();

        Assert.Equal(3, prProducts.GetAll());
        Assert.Equal(new[] { "1 Pro Suite", "2 Designer", "3 Viewer" }, Array.ConvertAll(prProducts.Me, p => p.ID + " " + p.Name));
        prProducts.Terminate();
    }

    [Fact]
    public void LicenceKeyGetAllListsThePartitionsOfThatKeyOnly()
    {
        Database.Run("DELETE FROM LicenceDetail WHERE KeyDCID IN ('KEY-A', 'KEY-B')");
        Database.AddLicence("KEY-A", 3, null, new DateTime(2027, 12, 31, 10, 0, 0), 2);
        Database.AddLicence("KEY-A", 1, null, new DateTime(2027, 6, 30), 5);
        Database.AddLicence("KEY-B", 2, null, new DateTime(2028, 1, 1), 1);

        LicenceKeyDetail lkdKey = new LicenceKeyDetail();
        lkdKey.InitConnect();
        Assert.Equal(2, lkdKey.GetAll("KEY-A"));

        LicenceLVwRow lvrRow = new LicenceLVwRow(lkdKey.Me[0]);
        string sName = "Pro Suite", sComponent = "CORE";
        int iLevel = 3;
        Assert.True(lvrRow.IsEqual(ref sName, ref iLevel, ref sComponent));
        Assert.Equal((1, "2.1.0", new DateTime(2027, 6, 30), 5), (lkdKey.Me[0].PartitionNumber, lvrRow.ProductVersion, lvrRow.ExpiryDate, lvrRow.LicenceCount));
        Assert.Equal((2, "Viewer", "", new DateTime(2027, 12, 31, 10, 0, 0)), (lkdKey.Me[1].PartitionNumber, lkdKey.Me[1].ProductName, lkdKey.Me[1].ComponentName, lkdKey.Me[1].ExpiryDate));

        Assert.Equal(0, lkdKey.GetAll("KEY-NONE"));
        Assert.Null(lkdKey.Me);
        lkdKey.Terminate();
    }
}
