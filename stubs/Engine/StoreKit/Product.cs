// Stand-in for the iOS native plugin's StoreKit product (SA.IOSNative.StoreKit.Product): its id and display price.
namespace SA.IOSNative.StoreKit
{
    public class Product
    {
        public string Id { get; set; }
        public string LocalizedPrice { get; set; }
    }
}
