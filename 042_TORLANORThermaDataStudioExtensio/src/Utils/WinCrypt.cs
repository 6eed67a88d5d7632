/*
 * Declares the crypt32 entry points and constants for opening a signed file as a cryptographic
 * message and reading parameters from it. CryptQueryObject yields the message handle that
 * CryptMsgGetParam then queries.
 */
using System;
using System.Runtime.InteropServices;

namespace TORLANOR.ThermaDataStudio.Extension.Utils
{
    /// <summary>
    /// The crypt32 calls and constants CertificateUtils uses to read a signed file's message.
    /// Where the platform has no crypt32 the calls throw DllNotFoundException.
    /// </summary>
    internal static class WinCrypt
    {
        /// <summary>
        /// With this object type, pvObject is read as a pointer to a file path.
        /// </summary>
        internal const int CERT_QUERY_OBJECT_FILE = 0x00000001;
        /// <summary>
        /// These content and format masks accept any kind of content and any encoding.
        /// </summary>
        internal const int CERT_QUERY_CONTENT_FLAG_ALL = 0x00003ffe;
        internal const int CERT_QUERY_FORMAT_FLAG_ALL = 0x0000000e;
        /// <summary>
        /// Asks CryptMsgGetParam for the whole encoded message.
        /// </summary>
        internal const int CMSG_ENCODED_MESSAGE = 29;
        /// <summary>
        /// PKCS#9 attribute identifiers for a counter-signature and for the signing time.
        /// </summary>
        internal const string szOID_RSA_counterSign = "1.2.840.113549.1.9.6";
        internal const string szOID_RSA_signingTime = "1.2.840.113549.1.9.5";

        /// <summary>
        /// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CryptQueryObject(int dwObjectType, IntPtr pvObject, int dwExpectedContentTypeFlags,
            int dwExpectedFormatTypeFlags, int dwFlags, out int pdwMsgAndCertEncodingType, out int pdwContentType,
            out int pdwFormatType, ref IntPtr phCertStore, ref IntPtr phMsg, ref IntPtr ppvContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, IntPtr pvData, ref int pcbData);

        /// <summary>
        /// This overload takes a byte buffer, which the callee fills. The IntPtr overload can be
        /// passed IntPtr.Zero to learn the needed size in pcbData first.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, [In, Out] byte[] pvData, ref int pcbData);
    }
}
