/*
 * Reads the signature embedded in a file through native CryptoAPI calls and returns the signing
 * time found on a countersignature, or null. CryptQueryObject opens the signed message, its
 * encoded bytes are fetched in two calls (size first, then data) and decoded with SignedCms. Each
 * signer's unsigned attributes are searched for a countersignature, and that signer's
 * countersigners for a signing-time attribute; the first match is returned. Any thrown exception,
 * including a failed native call, ends in null.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace TORLANOR.ThermaDataStudio.Extension.Utils
{
    ///<summary>
    /// <fill>In order to retrieve the timestamp of a file, during export, the certificates of the plugins are inspected.</fill>
    ///</summary>  
    internal static class CertificateUtils
    {
        /// <summary>
        /// Null means either that no countersigned signing time exists or that some step failed;
        /// callers cannot tell these apart.
        /// </summary>
        internal static DateTime? GetTimestampForFile(string filename)
        {
            try
            {

                IntPtr hStore = IntPtr.Zero;
                IntPtr hMsg = IntPtr.Zero;
                IntPtr pContext = IntPtr.Zero;
                // Any supported content type and format is accepted; only hMsg is used afterwards,
                // so the store and context outputs go unused.
                if (!WinCrypt.CryptQueryObject(
                            WinCrypt.CERT_QUERY_OBJECT_FILE,
                            Marshal.StringToHGlobalUni(filename),
                            WinCrypt.CERT_QUERY_CONTENT_FLAG_ALL,
                            WinCrypt.CERT_QUERY_FORMAT_FLAG_ALL,
                            0,
                            out int _,
                            out int _,
                            out int _,
                            ref hStore,
                            ref hMsg,
                            ref pContext))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                var dataLength = 0;
                // A null buffer makes this call only write the required byte count into
                // dataLength.
                if (!WinCrypt.CryptMsgGetParam(hMsg, WinCrypt.CMSG_ENCODED_MESSAGE, 0, IntPtr.Zero, ref dataLength))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var rgbBlob = new byte[dataLength];
                // The second call fills the buffer sized by the first call.
                if (!WinCrypt.CryptMsgGetParam(hMsg, WinCrypt.CMSG_ENCODED_MESSAGE, 0, rgbBlob, ref dataLength))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                var cms = new SignedCms();
                // A malformed blob makes Decode throw, which the catch below turns into null.
                cms.Decode(rgbBlob);

                foreach (var si in cms.SignerInfos)
                {
                    foreach (CryptographicAttributeObject attribute in si.UnsignedAttributes)
                    {
                        if (attribute.Oid.Value == WinCrypt.szOID_RSA_counterSign)
                        {
                            // The signing time is taken from the countersigner's signed
                            // attributes, not from the primary signer.
                            foreach (var cs in si.CounterSignerInfos)
                            {
                                foreach (CryptographicAttributeObject csAttribute in cs.SignedAttributes)
                                {
                                    if (csAttribute.Oid.Value == WinCrypt.szOID_RSA_signingTime)
                                    {
                                        // Only the first value of the attribute is read.
                                        var p = (Pkcs9SigningTime)csAttribute.Values[0];

                                        return p.SigningTime;
                                    }

                                }
                            }
                        }
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
