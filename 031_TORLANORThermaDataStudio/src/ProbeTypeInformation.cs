/*
 * Describes one probe type: its ID, name, optional picture, which settings a viewer may change,
 * decimal places, and high and low walls. Everything except the decimal places is fixed at
 * construction. The walls are fetched lazily through a supplied callback keyed by the type ID and
 * then cached. The picture is held in a private copy that Dispose releases. SpecialItem and
 * ErrorType build fresh fallback instances with the fixed IDs -1 and -2.
 */
using TORLANOR.ThermaDataStudio.Standard;
using System;
using System.Security.Cryptography;
using MSDataViewer.AddInViews.Standard;
using System.IO;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Holds some salient information about the type of a probe.
    /// </summary>
    public class ProbeTypeInformation : IProbeTypeInformation, IDisposable
    {
        private readonly int _probeTypeID;
        private readonly string _typeName;
        /// <summary>
        /// Private copy of the caller's image stream, or null when none was given; this instance
        /// owns it and disposes it.
        /// </summary>
        private readonly MemoryStream _probeTypeImage;
        private readonly bool _ViewerMayAlterTrim;
        private readonly bool _ViewerMayAlterAlarmLimits;
        private readonly bool _isGuaranteedSimultaneous;
        private readonly bool _ViewerMayAlterName;
        private int _NumberDecimalPlaces;

        /// <summary>
        /// Cached walls; stays null until a wall getter gets a non-null result from the callback.
        /// </summary>
        private Document.WallValuesReturnType wallValues;

        /// <summary>
        /// Looks up walls by probe type ID; may be null, in which case both wall getters return
        /// null.
        /// </summary>
        internal Func<int, Document.WallValuesReturnType> _getWallValues;
 
        public ProbeTypeInformation(int probeTypeID, string typeName, MemoryStream probeTypeImageStream
            , bool ViewerMayAlterTrim, bool ViewerMayAlterAlarmLimits, int numberDecimalPlaces, bool isGuaranteedSimultaneous
            , bool ViewerMayAlterName, Func<int, Document.WallValuesReturnType> getWallValues)
        {
            _probeTypeID = probeTypeID;
            _typeName = typeName;
            if (probeTypeImageStream != null)
            {
                // ToArray copies the whole buffer regardless of the source's Position, so later
                // changes to the caller's stream, or its disposal, don't affect this copy, which
                // starts at position 0.
                _probeTypeImage = new MemoryStream(probeTypeImageStream.ToArray());
            }
            _ViewerMayAlterTrim = ViewerMayAlterTrim;
            _ViewerMayAlterAlarmLimits = ViewerMayAlterAlarmLimits;
            _isGuaranteedSimultaneous = isGuaranteedSimultaneous;
            _NumberDecimalPlaces = numberDecimalPlaces;
            _ViewerMayAlterName = ViewerMayAlterName;
            _getWallValues = getWallValues;
        }

        /// <summary>
        /// The only way to change the decimal places after construction; MaximumNoDecimalPlaces
        /// reports the latest value.
        /// </summary>
        internal void SetNumberOfDecimalPlaces(int noDP)
        {
            _NumberDecimalPlaces = noDP;
        }

        public int iProbeTypeID
        {
            get
            {
                return _probeTypeID;
            }
        }
        public int MaximumNoDecimalPlaces
        {
            get
            {
                return _NumberDecimalPlaces;
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
        }
        public bool ViewerMayAlterAlarmLimits
        {
            get
            {
                return _ViewerMayAlterAlarmLimits;
            }
        }
        public bool isGuaranteedSimultaneous
        {
            get
            {
                return _isGuaranteedSimultaneous;
            }
        }
        public bool ViewerMayAlterName
        {
            get
            {
                return _ViewerMayAlterName;
            }
        }
        public bool ViewerMayAlterTrim
        {
            get
            {
                return _ViewerMayAlterTrim;
            }
        }
        public MemoryStream ProbeImage
        {
            get
            {
                return _probeTypeImage;
            }
        }

        public static IProbeTypeInformation SpecialItem
        {
            get
            {
                // Each access builds a new instance with no image and no wall callback, so its
                // walls are null and Dispose has nothing to release; every alteration flag is
                // true.
                return new ProbeTypeInformation(-1, EmbeddedStrings.Item, null, true, true, 2, true, true,null);
            }
        }

        public static IProbeTypeInformation ErrorType
        {
            get
            {
                // Same shape as SpecialItem but with ID -2, and trim and alarm limit changes are
                // disallowed while the name may still be altered.
                return new ProbeTypeInformation(-2, EmbeddedStrings.Error, null, false, false, 2, true, true,null);
            }
        }
        //probes may be assigned walls and its up to the user how this is interpreted
        public decimal? HighestLegalValue {
            get
            {
                // A null result from the callback isn't cached, so the callback is asked again on
                // the next access.
                if(wallValues == null && _getWallValues != null)
                {
                    wallValues = _getWallValues.Invoke(_probeTypeID);
                }
                if(wallValues != null)
                {
                    return wallValues.HighWall;
                }
                return null;
            }
        }

        //probes may be assigned walls and its up to the user how this is interpreted


        public decimal? LowestLegalValue {
            get
            {
                // Shares the cache with HighestLegalValue, so whichever getter runs first fills it
                // for both.
                if (wallValues == null && _getWallValues != null)
                {
                    wallValues = _getWallValues.Invoke(_probeTypeID);
                }
                if (wallValues != null)
                {
                    return wallValues.LowWall;
                }
                return null;
            }
        }

        #region IDisposable
        public void Dispose()
        {
            if (_probeTypeImage != null)
            {
                _probeTypeImage.Dispose();
            }
        }
        #endregion
    }
}
