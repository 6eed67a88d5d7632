/*
 * Declares the numeric settings and result codes used with the Windows WinVerifyTrust call, each
 * backed by uint to match the unsigned native fields.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils.Security
{
    /// <summary>
    /// Holds the various enums that are needed for WinTrust to work
    /// </summary>
    internal enum WinTrustDataChoice : uint
    {
        /// <summary>
        /// Selects which union member of the trust data structure holds the subject; values start
        /// at 1.
        /// </summary>
        File = 1,
        Catalog = 2,
        Blob = 3,
        Signer = 4,
        Certificate = 5,
    }

    internal enum WinTrustDataRevocationChecks : uint
    {
        None = 0x00000000,
        WholeChain = 0x00000001,
    }

    /// <summary>
    /// With Verify, WinVerifyTrust keeps state open until a later call with Close releases it.
    /// </summary>
    internal enum WinTrustDataStateAction : uint
    {
        Ignore = 0x00000000,
        Verify = 0x00000001,
        Close = 0x00000002,
        AutoCache = 0x00000003,
        AutoCacheFlush = 0x00000004,
    }

    internal enum WinTrustDataUIChoice : uint
    {
        All = 1,
        None = 2,
        NoBad = 3,
        NoGood = 4,
    }

    internal enum WinTrustDataUIContext : uint
    {
        Execute = 0,
        Install = 1,
    }

    /// <summary>
    /// Success is zero; the failures are HRESULT codes, so each set high bit makes the value too
    /// large for a signed int.
    /// </summary>
    internal enum WinVerifyTrustResult : uint
    {
        Success = 0,
        ProviderUnknown = 0x800B0001,
        ActionUnknown = 0x800B0002,
        SubjectFormUnknown = 0x800B0003,
        SubjectNotTrusted = 0x800B0004,
        FileNotSigned = 0x800B0100,
        SubjectExplicitlyDistrusted = 0x800B0111,
        SignatureOrFileCorrupt = 0x80096010,
        SubjectCertExpired = 0x800B0101,
        SubjectCertificateRevoked = 0x0800B010,
    }
}
