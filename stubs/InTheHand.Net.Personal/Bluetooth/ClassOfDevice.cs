// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.ClassOfDevice: the 24-bit class of device field.
namespace InTheHand.Net.Bluetooth
{
    public sealed class ClassOfDevice
    {
        private readonly uint cod;

        public ClassOfDevice(uint cod)
        {
            this.cod = cod;
        }

        /// <summary>Major and minor device class (bits 2 to 12).</summary>
        public DeviceClass Device
        {
            get { return (DeviceClass)(cod & 0x1FFC); }
        }
    }
}
