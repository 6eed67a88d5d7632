using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using Mono.Cecil;

namespace TORLANOR.ThermaDataStudio.Extension.Manager
{
   public partial class Extension
   {
      /// <summary>
      /// Reads the extension's attributes with Mono.Cecil, without loading the assembly: display
      /// name, type, entry class and CanDisable from ThermaDataStudioExtensionAttribute, Id from
      /// GuidAttribute (Guid.Empty without one) and Version from AssemblyFileVersionAttribute
      /// (else the assembly version). A file without the extension attribute throws
      /// NotSupportedException.
      /// </summary>
      private void ParseExtensionDLLAttributes()
      {
         using (var assembly = AssemblyDefinition.ReadAssembly(ExtensionDLLPath))
         {
            var extensionAttribute = assembly.CustomAttributes.FirstOrDefault(a => a.AttributeType.Name.Contains(nameof(ThermaDataStudioExtensionAttribute)));
            if (extensionAttribute == null)
            {
               throw new NotSupportedException("Not an extension : " + ExtensionDLLPath);
            }

            DisplayName = (string)extensionAttribute.ConstructorArguments[0].Value;
            ExtensionType = (ThermaDataStudioExtensionType)(int)extensionAttribute.ConstructorArguments[1].Value;
            EntryClass = (string)extensionAttribute.ConstructorArguments[2].Value;
            canDisable = extensionAttribute.Properties.Where(p => p.Name == nameof(ThermaDataStudioExtensionAttribute.CanDisable)).Select(p => (string)p.Argument.Value).FirstOrDefault();

            var guidAttribute = assembly.CustomAttributes.FirstOrDefault(a => a.AttributeType.FullName == typeof(GuidAttribute).FullName);
            Id = guidAttribute == null ? Guid.Empty : Guid.Parse((string)guidAttribute.ConstructorArguments[0].Value);

            var fileVersionAttribute = assembly.CustomAttributes.FirstOrDefault(a => a.AttributeType.FullName == typeof(AssemblyFileVersionAttribute).FullName);
            Version = fileVersionAttribute == null ? assembly.Name.Version : Version.Parse((string)fileVersionAttribute.ConstructorArguments[0].Value);
         }
      }
   }
}
