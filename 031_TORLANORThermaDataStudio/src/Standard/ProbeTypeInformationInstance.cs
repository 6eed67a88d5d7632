namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;
    using System.IO;

    using MSDataSource.AddInViews.Standard;

    using MSDataViewer.AddInViews.Standard;

    /// <summary>
    /// 	Object oriented view of information about a probe type
    /// </summary>
    public class ProbeTypeInformationInstance : IProbeTypeInformation
    {
        /// <summary>
        /// Every property except the ID and the legal range reads through to this cached entry on
        /// each access, so changes to the entry show through and a null source only fails when a
        /// property is read.
        /// </summary>
        private readonly Controller.cachedProbeTypeInformation _source;

        /// <summary>
        /// 	standard constructor
        /// </summary>
        /// <param name="probeTypeID">
        /// 	probe type id
        /// </param>
        /// <param name="source">
        /// 	Source of the information for the probe type
        /// </param>
        public ProbeTypeInformationInstance(int probeTypeID, Controller.cachedProbeTypeInformation source)
        {
            _source = source;
            iProbeTypeID = probeTypeID;
        }

        /// <summary>
        /// 	ProbeTypeID
        /// </summary>
        public int iProbeTypeID { get; set; }

        /// <summary>
        /// 	NumberOfDecimalPlaces:
        /// </summary>
        public int MaximumNoDecimalPlaces
        {
            get
            {
                // Taken straight from the cache, with no check of the value.
                return _source.numberOfDecimalPlaces;
            }
        }

        /// <summary>
        /// 	Icon for probe type
        /// </summary>
        public MemoryStream ProbeImage
        {
            get
            {
                // The same stream instance is handed to every caller, so its position is shared
                // between readers.
                return _source.probeImage;
            }
        }

        /// <summary>
        /// 	Name for probe type
        /// </summary>
        public string TypeName
        {
            get
            {
                return _source.name;
            }
        }

        /// <summary>
        /// 	isGuaranteedSimultaneous:
        /// </summary>
        public bool isGuaranteedSimultaneous
        {
            get
            {
                return _source.isGuaranteedSimultaneous;
            }
        }

        /// <summary>
        /// 	may the viewer alter the name stored on the logger in response to a user request
        /// </summary>
        public bool ViewerMayAlterName
        {
            get
            {
                return _source.mayAlterName;
            }
        }

        /// <summary>
        /// 	may the viewer alter the alarm limits stored on the logger in response to a user request
        /// </summary>
        public bool ViewerMayAlterAlarmLimits
        {
            get
            {
                return _source.mayAlterLimits;
            }
        }

        /// <summary>
        /// 	may the viewer alter the trim stored on the logger in response to a user request
        /// </summary>
        public bool ViewerMayAlterTrim
        {
            get
            {
                return _source.mayAlterTrim;
            }
        }

        /// <summary>
        /// 	highest legal value
        /// </summary>
        public decimal? HighestLegalValue
        {
            get
            {
                // Fixed range of ±3000 for every probe type, whatever the cached source holds.
                // Although the type is nullable, these getters never return null.
                return 3000.0M;
            }
        }

        /// <summary>
        /// 	lowest legal value
        /// </summary>
        public decimal? LowestLegalValue
        {
            get
            {
                return -3000.0M;
            }
        }
    }
}
