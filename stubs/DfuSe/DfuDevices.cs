// Stand-in for the chip vendor's DfuSe transport: finds the devices in firmware-update mode (USB DFU class,
// 0x0483:0xDF11 for the chip's bootloader). No USB access here: a simulated device attaches itself while it is in
// firmware-update mode and detaches when it leaves it.
using System.Collections.Generic;
using System.Linq;

namespace DfuSe
{
    public static class DfuDevices
    {
        private static readonly List<IDfuDevice> attached = new List<IDfuDevice>();

        public static IList<IDfuDevice> Enumerate(int vendorId, int productId)
        {
            lock (attached)
            {
                return attached.Where(d => d.VendorId == vendorId && d.ProductId == productId).ToList();
            }
        }

        public static void Attach(IDfuDevice device)
        {
            lock (attached)
            {
                attached.Add(device);
            }
        }

        public static void Detach(IDfuDevice device)
        {
            lock (attached)
            {
                attached.Remove(device);
            }
        }
    }
}
