/*
 * Finds, checks, loads and initialises extensions. LoadAllExtensionsAsync scans the given folders:
 * ExtensionLoader lists DLLs that carry the extension attribute and drops those failing the
 * signature checks, and the scan keeps one Extension per Id, the one with the highest version.
 * Each survivor is added to the singleton's concurrent dictionary and loaded when its
 * configuration flag allows. Then every loaded extension is initialised with the host registered
 * for its type. The query methods read that dictionary, mostly filtered to loaded extensions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using TORLANOR.ThermaDataStudio.Extension.Utils.Security;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Mono.Cecil;
using Newtonsoft.Json;
using Extension = TORLANOR.ThermaDataStudio.Extension.Manager.Extension;

namespace TORLANOR.ThermaDataStudio.Extension.Manager
{
   public class ExtensionManager
   {
      #region Variables

      /// <summary>
      /// Keyed by extension Id; entries stay even when loading fails or is disabled, so
      /// GetExtensions(false) also returns extensions that were never loaded.
      /// </summary>
      private readonly ConcurrentDictionary<Guid, Extension> extensionList = new ConcurrentDictionary<Guid, Extension>();

      #endregion

      #region Constructors

      #endregion

      #region Properties

      private static ExtensionManager instance = null;
      /// <summary>
      /// Created lazily on first access; every static member works on this one instance.
      /// </summary>
      public static ExtensionManager Instance => instance ?? ( instance = new ExtensionManager() );

      #endregion

      #region Events

      #endregion

      #region Methods

      /// <summary>
      /// Prefix of the per-extension configuration keys; LoadAllExtensionsAsync builds the full key
      /// from it.
      /// </summary>
      internal static readonly string ConfigurationSectionPrefix = "AddIns:";

      public static async Task LoadAllExtensionsAsync(string[] extensionFolders, ILoggerFactory loggerFactory,
         IConfiguration configuration, IDisplayFormat displayFormat, BuildType buildType,
         Dictionary<ThermaDataStudioExtensionType, IStudioExtensionHost> extensionHosts, Action<string, int, int> displayCallback)
      {
         var scanedFolder = ScanExtensionsFolder(extensionFolders);

         foreach (var extension in scanedFolder)
         {
            // Any exception while registering or loading one extension is discarded, so the
            // remaining extensions are still processed.
            try
            {
               // TryAdd fails when an extension with the same Id is already present, for example
               // from an earlier call, and that extension is then not loaded again.
               bool addToList = Instance.extensionList.TryAdd(extension.Id, extension);
               // The key is the prefix, the DLL file name with every ".dll" removed, and
               // ":Enabled": C:\ext\Reports.dll gives AddIns:Reports:Enabled. The removal is
               // case-sensitive, so Reports.DLL gives AddIns:Reports.DLL:Enabled.
               if ( string.IsNullOrEmpty( configuration.GetValue<string>( ConfigurationSectionPrefix + Path.GetFileName( extension.ExtensionDLLPath ).Replace( ".dll" , string.Empty ) + ":Enabled" , null ) ) )
               {
                  // first time this was run, setting the default to enabled
                  configuration.SetValue( ConfigurationSectionPrefix + Path.GetFileName( extension.ExtensionDLLPath ).Replace( ".dll" , string.Empty ) + ":Enabled" , true );
               }
               // A missing flag defaults to true here, so only a value that reads as false keeps a
               // registered extension from loading.
               if ( addToList && configuration.GetValue( ConfigurationSectionPrefix + Path.GetFileName( extension.ExtensionDLLPath ).Replace( ".dll" , string.Empty ) + ":Enabled" , true ) )
               {
                  extension.Load( loggerFactory , configuration , displayFormat , buildType );
               }
            }
            catch (Exception )
            {
            }
         }

         // Starts only after every extension has been through loading, so the total passed to
         // displayCallback is the final loaded count.
         int i = 0;
         foreach (var extension in instance.GetLoadedExtensionsInternal())
         {
            // extensionHosts must hold an entry for every loaded extension's type; the lookup runs
            // before InitialiseAsync is entered, so a missing key throws KeyNotFoundException out
            // of this method and stops the remaining initialisations.
            await extension.Value.InitialiseAsync( extensionHosts[ extension.Value.ExtensionType ] , loggerFactory);
            // The callback receives a zero-based index and the loaded total: with three loaded
            // extensions it is called with 0, 1 and 2, each time with 3. It fires after each
            // initialisation whether or not that initialisation succeeded.
            displayCallback?.Invoke("Loading " + extension.Value.DisplayName, i, LoadedExtensionCount());
            i++;
         }
      }

      public static int LoadedExtensionCount()
      {
         // Counts the entries whose IsLoaded is true; it recounts on every call, including once
         // per pass of the initialisation loop.
         return Instance.extensionList.AsParallel().Count(e => e.Value.IsLoaded);
      }

      public static IEnumerable<Extension> ScanExtensionsFolder(params string[] extensionFolders)
      {
         // Builds a new list from disk on each call and adds nothing to the manager's dictionary.
         return Instance.ScanExtensionsInternal(extensionFolders);
      }

      public static IEnumerable<Extension> GetExtensions(bool loadedOnly = true)
      {
         // With loadedOnly true, IsLoaded is checked when the result is enumerated, not when this
         // method returns.
         return loadedOnly ? Instance.extensionList.Values.Where(e => e.IsLoaded) : Instance.extensionList.Values;
      }

      public static List<Extension> GetExtensionsWithType(ThermaDataStudioExtensionType type)
      {
         var retList = new List<Extension>();
         // Unlike GetExtensions, the matches are copied into a new list, so later loads do not
         // change the returned result.
         foreach (var extension in Instance.GetLoadedExtensionsInternal().Where(e => e.Value.ExtensionType == type))
         {
            retList.Add(extension.Value);
         }
         return retList;
      }

      #region Private Methods

      private IEnumerable<KeyValuePair<Guid, Extension>> GetLoadedExtensionsInternal()
      {
         // Deferred filter: callers see IsLoaded as it is when they enumerate.
         return extensionList.Where(e => e.Value.IsLoaded);
      }

      private List<Extension> ScanExtensionsInternal(string[] extensionFolders)
      {
         // Holds one winner per Id across all folders. When two files share an Id, the higher
         // Version stays: for example, 2.1 replaces 2.0, while an equal or lower version leaves
         // the earlier file in place.
         var extensionDictionary = new Dictionary<Guid, Extension>();

         foreach (var extensionFolder in extensionFolders)
         {
            // Paths within one folder come back in no fixed order because GetAllExtensionFiles
            // collects them in parallel, so which of two files with equal versions is kept can
            // differ between runs.
            foreach (var path in ExtensionLoader.GetAllExtensionFiles(extensionFolder))
            {
               // The signature and publisher checks run before an Extension is constructed, so the
               // attributes of a rejected assembly are never parsed.
               if ( ExtensionLoader.IsDLLSigned( path ) == false )
               {
                  continue;
               }
               try
               {
                  // A NotSupportedException from construction skips only this file; other
                  // exception types are not caught here and leave the scan.
                  var extension = new Extension(path);

                  if (extensionDictionary.ContainsKey(extension.Id))
                  {
                     if (extension.Version > extensionDictionary[extension.Id].Version)
                     {
                        extensionDictionary.Remove(extension.Id);
                        extensionDictionary.Add(extension.Id, extension);
                     }
                  }
                  else
                  {
                     extensionDictionary.Add(extension.Id, extension);
                  }
               }
               catch (NotSupportedException )
               {
               }
            }
         }

         return extensionDictionary.Values.ToList();
      }

      #endregion

      #endregion
   }

   internal static class ExtensionLoader
   {
      internal static string[] GetAllExtensionFiles(string extensionFolder)
      {
         // A ConcurrentQueue is used because Parallel.ForEach below adds paths from several
         // threads.
         var List = new ConcurrentQueue<string>();
         // A missing folder yields an empty array rather than an error.
         if (Directory.Exists(extensionFolder))
         {
            // Searches all subfolders, so dependency DLLs stored beside an extension are also
            // read, and IsFileExtension drops them when they lack the attribute.
            var PathList = Directory.GetFiles(extensionFolder, "*.dll", SearchOption.AllDirectories);
            Parallel.ForEach(PathList, (path) =>
            {
               if (IsFileExtension(path))
               {
                  List.Enqueue(path);
               }
            });
         }

         return List.ToArray();
      }

      /// <summary>
      /// Accepts a file only when every step holds: it exists, its embedded signature passes
      /// WinTrust, its signer certificate validates either directly or through the timestamp-based
      /// chain below, and the certificate subject contains one of three fixed names. Any failed
      /// step returns false.
      /// </summary>
      internal static bool IsDLLSigned(string dllName)
      {
         if ( File.Exists( dllName ) == false )
         {
            return false;
         }
         if ( WinTrust.VerifyEmbeddedSignature( dllName ) == false )
         {
            return false;
         }

         // CreateFromSignedFile reads the signer certificate from the file's Authenticode
         // signature; the copy is disposed when the method returns.
         using ( var cert = new X509Certificate2( X509Certificate.CreateFromSignedFile( dllName ) ) )
         {
            // This timestamp is the time at which the fallback chain is checked; when it is null
            // the fallback cannot run and the file is rejected.
            var designTime = CertificateUtils.GetTimestampForFile( dllName );
            // Verify checks the chain at the current time, so a certificate that has expired since
            // signing fails here and falls through to the timestamp-based check.
            if ( cert.Verify() == false )
            {
               // either can't contact the OCSP or something bad, the code below will make sure
               if ( designTime != null )
               {
                  using ( var chain = new X509Chain() )
                  {
                     // only DigiCert and VeriSign are supported, currently, if these ever change, we'll have to
                     // get the new certificate and add it to the chain
                     // this provide the ability for the codesigning to be traceable to these two root signing
                     // authorities
                     using ( var digiCert = new X509Certificate2( Convert.FromBase64String( @"MIIE0DCCBDmgAwIBAgIQJQzo4DBhLp8rifcFTXz4/TANBgkqhkiG9w0BAQUFADBfMQswCQYDVQQGEwJVUzEXMBUGA1UEChMOVmVyaVNpZ24sIEluYy4xNzA1BgNVBAsTLkNsYXNzIDMgUHVibGljIFByaW1hcnkgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkwHhcNMDYxMTA4MDAwMDAwWhcNMjExMTA3MjM1OTU5WjCByjELMAkGA1UEBhMCVVMxFzAVBgNVBAoTDlZlcmlTaWduLCBJbmMuMR8wHQYDVQQLExZWZXJpU2lnbiBUcnVzdCBOZXR3b3JrMTowOAYDVQQLEzEoYykgMjAwNiBWZXJpU2lnbiwgSW5jLiAtIEZvciBhdXRob3JpemVkIHVzZSBvbmx5MUUwQwYDVQQDEzxWZXJpU2lnbiBDbGFzcyAzIFB1YmxpYyBQcmltYXJ5IENlcnRpZmljYXRpb24gQXV0aG9yaXR5IC0gRzUwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQCvJAgIKXo1nmAMqudLO07cfLw8RRy7K+D+KQL5VwijZIUVJ/XxrcgxiV0i6CqqpkKzj/i5Vbext0uz/o9+B1fs70PbZmIVYc9gDaTY3vjgw2IIPVQT60nKWVSFJuUrjxuf6/WhkcIzSdhDY2pSS9KP6HBRTdGJaXvHcPaz3BJ023tdS1bTlr8Vd6Gw9KIl8q8ckmcY5fQGBO+QueQA5N06tRn/Arr0PO7gi+s3i+z016zy9vA9r911kTMZHRxAy3QkGSGT2RT+rCpSx4/VBEnkjWNHiDxpg8v+R70rfk/Fla4OndTRQ8Bnc+MUCH7lP59zuDMKz10/NIeWiu5T6CUVAgMBAAGjggGbMIIBlzAPBgNVHRMBAf8EBTADAQH/MDEGA1UdHwQqMCgwJqAkoCKGIGh0dHA6Ly9jcmwudmVyaXNpZ24uY29tL3BjYTMuY3JsMA4GA1UdDwEB/wQEAwIBBjA9BgNVHSAENjA0MDIGBFUdIAAwKjAoBggrBgEFBQcCARYcaHR0cHM6Ly93d3cudmVyaXNpZ24uY29tL2NwczAdBgNVHQ4EFgQUf9Nlp8Ld7LvwMAnzQzn6Aq8zMTMwbQYIKwYBBQUHAQwEYTBfoV2gWzBZMFcwVRYJaW1hZ2UvZ2lmMCEwHzAHBgUrDgMCGgQUj+XTGoasjY5rw8+AatRIGCx7GS4wJRYjaHR0cDovL2xvZ28udmVyaXNpZ24uY29tL3ZzbG9nby5naWYwNAYIKwYBBQUHAQEEKDAmMCQGCCsGAQUFBzABhhhodHRwOi8vb2NzcC52ZXJpc2lnbi5jb20wPgYDVR0lBDcwNQYIKwYBBQUHAwEGCCsGAQUFBwMCBggrBgEFBQcDAwYJYIZIAYb4QgQBBgpghkgBhvhFAQgBMA0GCSqGSIb3DQEBBQUAA4GBABMC3fjohgDyWvj4IAxZiGIHzs73Tvm7WaGY5eE43U68ZhjTresY8g3JbT5KlCDDPLq9ZVTGr0SzEK0saz6r1we2uIFjxfleLuUqZ87NMwwq14lWAyMfs77oOghZtOxFNfeKW/9mz1Cvxm1XjRl4t7mi0VfqH5pLr7rJjhJ+xr3/" ) ) )
                     using ( var githubCert = new X509Certificate2( Convert.FromBase64String( @"MIIGCjCCBPKgAwIBAgIQUgDlqiVW/BqG7ZbJ1EszxzANBgkqhkiG9w0BAQUFADCByjELMAkGA1UEBhMCVVMxFzAVBgNVBAoTDlZlcmlTaWduLCBJbmMuMR8wHQYDVQQLExZWZXJpU2lnbiBUcnVzdCBOZXR3b3JrMTowOAYDVQQLEzEoYykgMjAwNiBWZXJpU2lnbiwgSW5jLiAtIEZvciBhdXRob3JpemVkIHVzZSBvbmx5MUUwQwYDVQQDEzxWZXJpU2lnbiBDbGFzcyAzIFB1YmxpYyBQcmltYXJ5IENlcnRpZmljYXRpb24gQXV0aG9yaXR5IC0gRzUwHhcNMTAwMjA4MDAwMDAwWhcNMjAwMjA3MjM1OTU5WjCBtDELMAkGA1UEBhMCVVMxFzAVBgNVBAoTDlZlcmlTaWduLCBJbmMuMR8wHQYDVQQLExZWZXJpU2lnbiBUcnVzdCBOZXR3b3JrMTswOQYDVQQLEzJUZXJtcyBvZiB1c2UgYXQgaHR0cHM6Ly93d3cudmVyaXNpZ24uY29tL3JwYSAoYykxMDEuMCwGA1UEAxMlVmVyaVNpZ24gQ2xhc3MgMyBDb2RlIFNpZ25pbmcgMjAxMCBDQTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAPUjS16l14q7MunUV/fv5Mcmfq0ZmP6onX2U9jZrENd1gTB/BGh/yyt1Hs0dCIzfaZSnN6Oce4DgmeHuN01fzjsU7obU0PUnNbwlCzinjGOdF6MIpauw+81qYoJM1SHaG9nx44Q7iipPhVuQAU/Jp3YQfycDfL6ufn3B3fkFvBtInGnnwKQ8PEEAPt+W5cXklHHWVQHHACZKQDy1oSapDKdtgI6QJXvPvz8c6y+W+uWHd8a1VrJ6O1QwUxvfYjT/HtH0WpMoheVMF05+W/2kk5l/383vpHXv7xX2R+f4GXLYLjQaprSnTH69u08MPVfxMNamNo7WgHbXGS6lzX40LYkCAwEAAaOCAf4wggH6MBIGA1UdEwEB/wQIMAYBAf8CAQAwcAYDVR0gBGkwZzBlBgtghkgBhvhFAQcXAzBWMCgGCCsGAQUFBwIBFhxodHRwczovL3d3dy52ZXJpc2lnbi5jb20vY3BzMCoGCCsGAQUFBwICMB4aHGh0dHBzOi8vd3d3LnZlcmlzaWduLmNvbS9ycGEwDgYDVR0PAQH/BAQDAgEGMG0GCCsGAQUFBwEMBGEwX6FdoFswWTBXMFUWCWltYWdlL2dpZjAhMB8wBwYFKw4DAhoEFI/l0xqGrI2Oa8PPgGrUSBgsexkuMCUWI2h0dHA6Ly9sb2dvLnZlcmlzaWduLmNvbS92c2xvZ28uZ2lmMDQGA1UdHwQtMCswKaAnoCWGI2h0dHA6Ly9jcmwudmVyaXNpZ24uY29tL3BjYTMtZzUuY3JsMDQGCCsGAQUFBwEBBCgwJjAkBggrBgEFBQcwAYYYaHR0cDovL29jc3AudmVyaXNpZ24uY29tMB0GA1UdJQQWMBQGCCsGAQUFBwMCBggrBgEFBQcDAzAoBgNVHREEITAfpB0wGzEZMBcGA1UEAxMQVmVyaVNpZ25NUEtJLTItODAdBgNVHQ4EFgQUz5mp6nsm9EvJjo/X8AUm7+PSp50wHwYDVR0jBBgwFoAUf9Nlp8Ld7LvwMAnzQzn6Aq8zMTMwDQYJKoZIhvcNAQEFBQADggEBAFYi5jSkxGHLSLkBrVaoZA/ZjJHEu8wM5a16oCJ/30c4Si1s0X9xGnzscKmx8E/kDwxT+hVe/nSYSSSFgSYckRRHsExjjLuhNNTGRegNhSZzA9CpjGRt3HGS5kUFYBVZUTn8WBRr/tSk7XlrCAxBcuc3IgYJviPpP0SaHulhncyxkFz8PdKNrEI9ZTbUtD1AKI+bEM8jJsxLIMuQH12MTDTKPNjlN9ZvpSC9NOsm2a4N58Wa96G0IZEzb4boWLslfHQOWP51G2M/zjF8m48blp7FU3aEW5ytkfqs7ZO6XcghU8KCU2OvEg1QhxEbPVRSloosnD2SGgiaBS7Hk6VIkdM=" ) ) )
                     {
                        // The two embedded certificates are offered to the chain builder as extra
                        // certificates it may use to link the signer certificate upward.
                        chain.ChainPolicy.ExtraStore.Add( digiCert );
                        chain.ChainPolicy.ExtraStore.Add( githubCert );
                        // These flags only tolerate revocation status that cannot be determined
                        // and CTL time validity; revoked or otherwise invalid certificates still
                        // make Build fail.
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreCtlNotTimeValid |
                           X509VerificationFlags.IgnoreEndRevocationUnknown |
                           X509VerificationFlags.IgnoreCtlSignerRevocationUnknown |
                           X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                           X509VerificationFlags.IgnoreRootRevocationUnknown;
                        // Checking at the timestamp lets a certificate that was valid when the
                        // file was signed pass even if it has expired since.
                        chain.ChainPolicy.VerificationTime = designTime.Value;
                        if ( chain.Build( cert ) == false )
                        {
                           // the dll is signed by a non-supported root signing authority
                           return false;
                        }
                     }
                  }
               }
               else
               {
                  return false;
               }
            }
            // The subject is lowered before matching, so the three substrings match in any letter
            // case; a subject such as "CN=Example Ltd" matches none and the file is rejected. This
            // step runs whichever way the certificate passed.
            if ( cert.Subject.ToLowerInvariant().Contains( "devcomponents" )
               || cert.Subject.ToLowerInvariant().Contains( "electronic temperature instruments" )
               || cert.Subject.ToLowerInvariant().Contains( "microsoft corporation" ) )
            {
               return true;
            }

            return false;
         }
      }

      internal static bool IsFileExtension(string path)
      {
         try
         {
            // Mono.Cecil reads the metadata without loading the assembly into the process, so
            // candidates can be examined in parallel without running their code.
            using (var module = AssemblyDefinition.ReadAssembly(path))
            {
               foreach (var attribute in module.CustomAttributes)
               {
                  // Matching on a substring of the type name, not on type identity, accepts the
                  // attribute from any namespace or assembly, and also accepts any attribute whose
                  // name contains it.
                  if (attribute.AttributeType.Name.Contains(nameof(ThermaDataStudioExtensionAttribute)))
                  {
                     return true;
                  }
               }

               return false;
            }
         }
         catch (BadImageFormatException )
         {
            // Native DLLs and other files that are not .NET assemblies throw
            // BadImageFormatException and are treated as non-extensions.
            return false;
         }
      }

      /// <summary>
      /// Extension attaches this to AppDomain.AssemblyResolve while it loads or instantiates an
      /// extension assembly; CommonAssemblyResolve.Resolve performs the lookup.
      /// </summary>
      internal static Assembly ResolveAssembliesForExtension(object sender, ResolveEventArgs args)
      {
         return CommonAssemblyResolve.Resolve(args);
      }
   }
}
