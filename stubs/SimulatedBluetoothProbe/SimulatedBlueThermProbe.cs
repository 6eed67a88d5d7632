// Simulated BlueTherm probe: one thermocouple input, no second input.
namespace SimulatedBluetoothProbe
{
    public class SimulatedBlueThermProbe : SimulatedBlueTherm
    {
        public SimulatedBlueThermProbe()
            : base(0x000666A10001, "BlueTherm Probe", "D21010001", 0x1, 0x0)
        {
        }
    }
}
