// Example: connects through the gateway at the address on the command line, prints the products and
// what the licence key on the command line should hold, partition by partition.
// Usage: dotnet run --project Example -- <gateway address> <licence key>

using System;
using DataProvider;
using LM;

public static class Program
{
    public static void Main(string[] args)
    {
        CustomerLicenceDetail cldConnection = new CustomerLicenceDetail();
        cldConnection.InitConnect(args[0]);

        Product prProducts = new Product();
        Console.WriteLine("Products: " + prProducts.GetAll());
        foreach (Product prProduct in prProducts.Me ?? new Product[0])
        {
            Console.WriteLine("  " + prProduct.ID + "  " + prProduct.Name);
        }

        LicenceKeyDetail lkdKey = new LicenceKeyDetail();
        Console.WriteLine("Key " + args[1] + ": " + lkdKey.GetAll(args[1]) + " partitions");
        for (int i = 0; i < (lkdKey.Me ?? new LicenceKeyDetail[0]).Length; i++)
        {
            LicenceLVwRow lvrRow = new LicenceLVwRow(lkdKey.Me[i]);
            Console.WriteLine("  " + lkdKey.Me[i].PartitionNumber + "  " + lvrRow.ProductName + " " + lvrRow.ProductVersion
                + "  level " + lvrRow.ProductLevel + "  " + lvrRow.ComponentName + "  expires " + lvrRow.ExpiryDate.ToString("yyyy-MM-dd")
                + "  count " + lvrRow.LicenceCount);
        }

        cldConnection.Terminate();
    }
}
