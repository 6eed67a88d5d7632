// Simulated BlueTherm infrared probe: one infrared input with a settable emissivity.
namespace SimulatedBluetoothProbe
{
    public class SimulatedBlueThermInfrared : SimulatedBlueTherm
    {
        public SimulatedBlueThermInfrared()
            : base(0x000666C30003, "BlueTherm IR", "D23030003", 0x5, 0x0)
        {
        }
    }
}
