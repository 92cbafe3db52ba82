using System;
using DataProvider;
using LM;
using Xunit;

public class LicenceLVwRowTests
{
    private static LicenceKeyDetail Licence()
    {
        LicenceKeyDetail lkdLicence = new LicenceKeyDetail();
        lkdLicence.ProductName = "Pro Suite";
        lkdLicence.ProductVersion = "2.1.0";
        lkdLicence.ProductLevel = 3;
        lkdLicence.ComponentName = "CORE\0\0\0";
        lkdLicence.ExpiryDate = new DateTime(2027, 6, 30);
        lkdLicence.LicenceCount = 5;
        return lkdLicence;
    }

    [Fact]
    public void RowReadsAndSetsTheBoundLicence()
    {
        LicenceKeyDetail lkdLicence = Licence();
        LicenceLVwRow lvrRow = new LicenceLVwRow(lkdLicence);

        Assert.Equal("Pro Suite", lvrRow.ProductName);
        lvrRow.ProductVersion = "2.2.0";
        lvrRow.ProductLevel = 4;
        lvrRow.LicenceCount = 9;
        lvrRow.ExpiryDate = new DateTime(2028, 1, 1);

        Assert.Same(lkdLicence, lvrRow.GetLicence());
        Assert.Equal(("2.2.0", 4, 9, new DateTime(2028, 1, 1)),
            (lkdLicence.ProductVersion, lkdLicence.ProductLevel, lkdLicence.LicenceCount, lkdLicence.ExpiryDate));
    }

    [Fact]
    public void DefaultRowBindsALicenceOfItsOwn()
    {
        LicenceLVwRow lvrRow = new LicenceLVwRow();
        lvrRow.ComponentName = "DRAW";

        Assert.Equal("DRAW", lvrRow.GetLicence().ComponentName);
    }

    [Fact]
    public void ProductNameTrimsTrailingBlanksOnly()
    {
        LicenceLVwRow lvrRow = new LicenceLVwRow(Licence());
        lvrRow.ProductName = "Pro Suite  ";

        Assert.Equal("Pro Suite", lvrRow.ProductName);
    }

    [Fact]
    public void IsEqualComparesNameLevelAndComponentCutAtTheFirstNul()
    {
        LicenceLVwRow lvrRow = new LicenceLVwRow(Licence());
        string sName = "pro suite ", sComponent = "core";
        int iLevel = 3, iOtherLevel = 2;

        Assert.True(lvrRow.IsEqual(ref sName, ref iLevel, ref sComponent));
        Assert.Equal("CORE", lvrRow.ComponentName);
        Assert.False(lvrRow.IsEqual(ref sName, ref iOtherLevel, ref sComponent));
    }

    [Fact]
    public void IsEqualTakesAnAllNulComponentAsEmpty()
    {
        LicenceLVwRow lvrRow = new LicenceLVwRow(Licence());
        lvrRow.ComponentName = "\0\0\0";
        string sName = "Pro Suite", sComponent = "";
        int iLevel = 3;

        Assert.True(lvrRow.IsEqual(ref sName, ref iLevel, ref sComponent));
    }

    [Fact]
    public void IsDifferentSeesVersionExpiryOrCount()
    {
        LicenceLVwRow lvrRow = new LicenceLVwRow(Licence());
        string sVersion = "2.1.0 ", sOtherVersion = "2.2.0";
        DateTime dtExpiry = new DateTime(2027, 6, 30), dtOtherExpiry = dtExpiry.AddHours(1);
        int iCount = 5, iOtherCount = 6;

        Assert.False(lvrRow.IsDifferent(ref sVersion, ref dtExpiry, ref iCount));
        Assert.True(lvrRow.IsDifferent(ref sOtherVersion, ref dtExpiry, ref iCount));
        Assert.True(lvrRow.IsDifferent(ref sVersion, ref dtOtherExpiry, ref iCount));
        Assert.True(lvrRow.IsDifferent(ref sVersion, ref dtExpiry, ref iOtherCount));
    }
}
