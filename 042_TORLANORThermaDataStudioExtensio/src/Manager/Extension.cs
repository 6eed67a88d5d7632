/*
 * Describes one extension assembly found on disk and drives its life cycle. The constructor
 * records the path and parses the assembly's attributes into the metadata properties. Load then
 * creates the entry class and marks the extension loaded, and InitialiseAsync passes the created
 * object its host and marks it initialised. Load must succeed before InitialiseAsync, since
 * initialisation calls into ExtensionObject. All property setters are private and raise
 * PropertyChanged only on real changes.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading.Tasks;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;
using static System.Reflection.Assembly;
using Activator = System.Activator;

namespace TORLANOR.ThermaDataStudio.Extension.Manager
{
   public partial class Extension : INotifyPropertyChanged
   {
      public Extension(string extensionPath)
      {
         ExtensionDLLPath = extensionPath;
         System.Diagnostics.Trace.WriteLine("Evaluating " + extensionPath);
         // Runs before the constructor returns; the scanner reads Id and Version straight after
         // construction, and a NotSupportedException thrown during construction makes it skip the
         // file.
         ParseExtensionDLLAttributes();
      }

      #region Properties

      public string DisplayName
      {
         get => displayName;
         private set
         {
            if (displayName == value)
               return;

            displayName = value;
            OnPropertyChanged(nameof(DisplayName));
         }
      }

      public string EntryClass
      {
         get => entryClass;
         private set
         {
            if (entryClass == value)
               return;

            entryClass = value;
            OnPropertyChanged(nameof(EntryClass));
         }
      }

      public IExtensionUserCanDisable CanDisableClass
      {
         // Each read loads the assembly, looks up the type named by canDisable and creates a new
         // instance through its parameterless constructor, so two reads give two different
         // objects. Any failure, including a null or unknown type name, returns null, as does an
         // object that does not implement IExtensionUserCanDisable.
         get
         {
            // The resolver is attached only while the assembly and type are loaded; the removals
            // below use fresh delegate instances, which still detach it because delegates compare
            // equal by target and method.
            AppDomain.CurrentDomain.AssemblyResolve +=
               new ResolveEventHandler(ExtensionLoader.ResolveAssembliesForExtension);
            try
            {
               var assm = LoadFrom(ExtensionDLLPath);
               var classname = assm.GetType(canDisable);
               var obj = Activator.CreateInstance(classname, null);
               AppDomain.CurrentDomain.AssemblyResolve -=
                  new ResolveEventHandler(ExtensionLoader.ResolveAssembliesForExtension);

               return obj as IExtensionUserCanDisable;
            }
            catch (Exception)
            {
               AppDomain.CurrentDomain.AssemblyResolve -=
                  new ResolveEventHandler(ExtensionLoader.ResolveAssembliesForExtension);
               return null;
            }
         }
      }

      public string ExtensionDLLPath { get; private set; }

      public IStudioExtension ExtensionObject
      {
         get => extensionObject;
         private set
         {
            if (value == extensionObject)
               return;

            extensionObject = value;
            OnPropertyChanged(nameof(ExtensionObject));
         }
      }

      public ThermaDataStudioExtensionType ExtensionType
      {
         get => extensionType;
         private set
         {
            if (value == extensionType)
               return;

            extensionType = value;
            OnPropertyChanged(nameof(ExtensionType));
         }
      }

      public Guid Id
      {
         get => id;
         private set
         {
            if (value == id)
               return;

            id = value;
            OnPropertyChanged(nameof(Id));
         }
      }

      public bool IsInitialised
      {
         get => isInitialised;
         private set
         {
            if (value == isInitialised)
               return;

            isInitialised = value;
            OnPropertyChanged(nameof(IsInitialised));
         }
      }

      public bool IsLoaded
      {
         get => isLoaded;
         private set
         {
            if (value == isLoaded)
               return;

            isLoaded = value;
            OnPropertyChanged(nameof(IsLoaded));
         }
      }

      public Version Version
      {
         get => version;
         private set
         {
            if (value == version)
               return;

            version = value;
            OnPropertyChanged(nameof(Version));
         }
      }

      #endregion

      #region Methods

      public void Load( ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType buildType )
      {
         // Attached before LoadFrom so that dependencies of the extension's assembly can be
         // located while it loads and while its entry class is constructed; detached again at the
         // end of the method.
         AppDomain.CurrentDomain.AssemblyResolve += ExtensionLoader.ResolveAssembliesForExtension;

         var assm = LoadFrom( ExtensionDLLPath );
         var classname = assm.GetType(EntryClass);
         // these are the variables that are passed to the extension during construction
         object[] args = new object[] {loggerFactory, configuration, displayFormat, buildType};
         try
         {
            // The entry class needs a public constructor taking exactly these four arguments in
            // this order; otherwise CreateInstance throws and the error is logged below.
            var obj = Activator.CreateInstance(classname, args);
            // An object that does not implement IStudioExtension is only traced: IsLoaded stays
            // false, so the manager neither counts nor initialises it.
            if ( obj is IStudioExtension extension )
            {
               ExtensionObject = extension;
               IsLoaded = true;
            }
            else
            {
               System.Diagnostics.Trace.WriteLine("Not a extension");
            }
         }
         catch ( Exception ex )
         {
            // Exceptions thrown by the entry class constructor arrive here wrapped by reflection,
            // and IsLoaded stays false.
            loggerFactory.CreateLogger<ExtensionManager>().LogError(ex, "Exception with activating extension : " + DisplayName);
         }
         AppDomain.CurrentDomain.AssemblyResolve -= ExtensionLoader.ResolveAssembliesForExtension;
      }

      /// <summary>
      /// The manager calls this only for extensions whose IsLoaded is true. A failure inside the
      /// extension's own initialisation is logged and leaves IsInitialised false instead of
      /// reaching the caller.
      /// </summary>
      internal async Task InitialiseAsync(IStudioExtensionHost host, ILoggerFactory loggerFactory)
      {
         try
         {
            await ExtensionObject.InitialiseExtensionAsync( host );

            IsInitialised = true;
         }
         catch (System.Exception e)
         {
            loggerFactory.CreateLogger<ExtensionManager>().LogError(e, "Exception with initialising extension : " + DisplayName);
         }
      }

      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion

      #region Variables

      private string displayName;
      private string entryClass;
      private IStudioExtension extensionObject;
      private ThermaDataStudioExtensionType extensionType;
      private Guid id;
      private bool isInitialised;
      private bool isLoaded;
      private Version version;
      /// <summary>
      /// Type name that CanDisableClass instantiates.
      /// </summary>
      private string canDisable;

      #endregion

      #region Events

      public event PropertyChangedEventHandler PropertyChanged;

      #endregion
   }
}
