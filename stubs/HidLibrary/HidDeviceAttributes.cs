// Stand-in for HidLibrary's HidDeviceAttributes (HidLibrary package, not served): vendor and product IDs of a device.
namespace HidLibrary
{
    public class HidDeviceAttributes
    {
        public HidDeviceAttributes(int vendorId, int productId, int version)
        {
            VendorId = vendorId;
            ProductId = productId;
            Version = version;
        }

        public int VendorId { get; private set; }
        public int ProductId { get; private set; }
        public int Version { get; private set; }
    }
}
