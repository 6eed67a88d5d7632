/*
 * Wraps one IProbeInformation2 and returns that same reference from both the base
 * newProbeInformation override and newProbeInformation2, so handlers get the richer interface
 * without a cast.
 */
namespace TORLANOR.ThermaDataStudio.Standard
{
    using MSDataViewer.AddInViews.Standard;

    internal class ProbeUpdatedEventArgs2 : ProbeUpdatedEventArgs
    {
        private readonly IProbeInformation2 cacheProbeInformation;

        public ProbeUpdatedEventArgs2(IProbeInformation2 information)
        {
            cacheProbeInformation = information;
        }

        public override IProbeInformation newProbeInformation
        {
            get
            {
                return cacheProbeInformation;
            }
        }

        /// <summary>
        /// A null passed to the constructor comes back as null here too.
        /// </summary>
        public IProbeInformation2 newProbeInformation2
        {
            get
            {
                return cacheProbeInformation;
            }
        }
    }
}
