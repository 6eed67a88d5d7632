namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// Which build of the studio is running: the TORLANOR build (User), the OEM build sold under
    /// the other brands (letter paper, TORSAVIO help and images) or a developer build.
    /// </summary>
    public enum TargetAudience
    {
        User = 0, OEM = 1, Developer = 2,
        TORLANOR = User, Technical = User, ThermaData = User, Medical = User,
        TORSAVIO = OEM, NonTechnical = OEM, US = OEM, NorthAmerica = OEM, Scientific = OEM, Alrivia = OEM, Fluke = OEM,
        NortaRio = OEM, NortaRioCorporate = OEM, SuperUser = OEM, ToWeeks = OEM, TORLANOREmployeesSpecialist = OEM
    }
}
