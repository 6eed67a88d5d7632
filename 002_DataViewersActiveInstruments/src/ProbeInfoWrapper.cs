namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// Hands a probe's information, already fetched from the document, to the add path.
    /// </summary>
    internal class ProbeInfoWrapper
    {
        private readonly IProbeInformation probeInformation;

        public ProbeInfoWrapper(IProbeInformation probeInformation)
        {
            this.probeInformation = probeInformation;
        }

        public IProbeInformation GetProbeInformation(int probeID)
        {
            return probeInformation;
        }
    }
}
