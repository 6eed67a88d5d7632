// Simulated BlueTherm Duo: two thermocouple inputs; the second can be switched off and on by a set packet.
namespace SimulatedBluetoothProbe
{
    public class SimulatedBlueThermDuo : SimulatedBlueTherm
    {
        public SimulatedBlueThermDuo()
            : base(0x000780B20002, "BlueTherm Duo", "D22020002", 0x1, 0x1)
        {
        }
    }
}
