// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.DeviceClass: major/minor device classes (Bluetooth
// assigned numbers, major class << 8 | minor class << 2), the members 006 maps to icons.
namespace InTheHand.Net.Bluetooth
{
    public enum DeviceClass
    {
        Miscellaneous = 0x000,
        Computer = 0x100,
        DesktopComputer = 0x104,
        ServerComputer = 0x108,
        LaptopComputer = 0x10C,
        HandheldComputer = 0x110,
        PdaComputer = 0x114,
        WearableComputer = 0x118,
        Phone = 0x200,
        CellPhone = 0x204,
        CordlessPhone = 0x208,
        SmartPhone = 0x20C,
        WiredPhone = 0x210,
        IsdnAccess = 0x214,
        AccessPointAvailable = 0x300,
        AccessPoint1To17 = 0x320,
        AccessPoint17To33 = 0x340,
        AccessPoint33To50 = 0x360,
        AccessPoint50To67 = 0x380,
        AccessPoint67To83 = 0x3A0,
        AccessPoint83To99 = 0x3C0,
        AccessPointNoService = 0x3E0,
        MedicalThermometer = 0x908,
    }
}
