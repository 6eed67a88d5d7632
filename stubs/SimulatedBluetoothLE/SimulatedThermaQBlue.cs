// Simulated ThermaQ Blue (model 292-921, protocol 1.1): two detachable type K thermocouples, open (no key).
namespace SimulatedBluetoothLE
{
    public class SimulatedThermaQBlue : SimulatedBlueThermometer
    {
        public SimulatedThermaQBlue()
            : base(0x0080E1B2C301, "22150001 ThermaQ Blue", "292-921", "1.1", 0x11)
        {
        }
    }
}
