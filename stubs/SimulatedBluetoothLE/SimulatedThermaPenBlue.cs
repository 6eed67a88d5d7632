// Simulated ThermaPen Blue (model 179-607, protocol 1.0): one fixed type K sensor, open (no key).
namespace SimulatedBluetoothLE
{
    public class SimulatedThermaPenBlue : SimulatedBlueThermometer
    {
        public SimulatedThermaPenBlue()
            : base(0x0080E1B2C302, "22150002 ThermaPen Blue", "179-607", "1.0", 0x02)
        {
        }
    }
}
