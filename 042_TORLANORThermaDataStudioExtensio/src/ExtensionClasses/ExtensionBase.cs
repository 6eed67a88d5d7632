/*
 * Gives extension classes a shared base. It keeps the logger factory, configuration, display
 * format and build type passed to the constructor and exposes them to subclasses through protected
 * properties. It collects the ribbon buttons and search hints that subclasses add, and reads the
 * name, version and id from attributes on the assembly of the concrete subclass. Initialisation,
 * hint execution, help, FAQ content and the actual disposal work are left abstract for each
 * subclass to supply.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;


namespace TORLANOR.ThermaDataStudio.Extension.ExtensionClasses
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;
	using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    #endregion
    /// <summary>
    /// A base for a set of canned behaviours for a class that serves as an extension
    /// to Therma Data Studio.
    /// </summary>
    public abstract class ExtensionBase: IButtonedStudioExtension
    {
        #region Fields and Constants
        /// <summary>
        /// These lists start empty and grow only through AddRibbonButton and AddHint. Buttons and
        /// Hints return these same list objects typed as IEnumerable, so anything added later is
        /// visible to code already holding them.
        /// </summary>
        private readonly IList<RibbonButton> buttons = new List<RibbonButton>();
        private readonly IList<SearchToPlaceHint> hints = new List<SearchToPlaceHint>();
        private readonly BuildType buildType;
        private readonly IConfiguration configuration;
        private readonly IDisplayFormat displayFormat;
        private readonly ILoggerFactory logging;

        #endregion

        #region Constructors and Destructors

        protected ExtensionBase(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build)
        {
            logging = loggerFactory;
            this.configuration = configuration;
            this.displayFormat = displayFormat;
            buildType = build;
			buttons = new List<RibbonButton>();
        }

        #endregion
        
        #region IButtonedStudioExtension Members

        /// <inheritDoc/>
        public IEnumerable<RibbonButton> Buttons { get => buttons; }

        /// <inheritDoc/>
        public IEnumerable<SearchToPlaceHint> Hints { get => hints; }

        /// <inheritDoc/>
        public string Name
        {
            get
            {
                // GetType() returns the runtime subclass, so the attribute is read from the
                // assembly that defines the concrete extension rather than the one holding this
                // base class.
                Assembly thisAssembly = this.GetType().Assembly;
                object[] customAttributes = thisAssembly.GetCustomAttributes(typeof(ThermaDataStudioExtensionAttribute), false);

                ThermaDataStudioExtensionAttribute customAttribute = null;

                // Only the first matching attribute is used; if there is none, Name is an empty
                // string.
                if (customAttributes.Length > 0)
                {
                    customAttribute = customAttributes[0] as ThermaDataStudioExtensionAttribute;
                    return customAttribute.DisplayName;
                }

                return String.Empty;
            }
        }

        /// <inheritDoc/>
        public Version Version
        {
            get
            {
                Assembly thisAssembly = this.GetType().Assembly;
                object[] customAttributes = thisAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);

                AssemblyFileVersionAttribute customAttribute = null;

                if (customAttributes.Length > 0)
                {
                    customAttribute = customAttributes[0] as AssemblyFileVersionAttribute;
                    return Version.Parse(customAttribute.Version);
                }

                return null;
            }
        }

        /// <inheritDoc/>
        public Guid Id
        {
            get
            {
                Assembly thisAssembly = this.GetType().Assembly;
                object[] customAttributes = thisAssembly.GetCustomAttributes(typeof(GuidAttribute), false);

                GuidAttribute customAttribute = null;

                if (customAttributes.Length > 0)
                {
                    customAttribute = customAttributes[0] as GuidAttribute;
                    // Guid.Parse throws FormatException on malformed text; if the attribute is
                    // absent, Id is Guid.Empty.
                    return Guid.Parse(customAttribute.Value);
                }

                return Guid.Empty;
            }
        }

        /// <inheritDoc/>
        public Assembly GetAssemblyOfUnderlyingType()
        {
            // Like the attribute lookups above, this returns the assembly of the runtime subclass.
            return this.GetType().Assembly;
        }

        /// <inheritDoc/>
        public abstract Task InitialiseExtensionAsync(IStudioExtensionHost host);

        /// <inheritDoc/>
        public abstract Task ExecuteSearchHintAsync(Guid hintID);

        /// <inheritDoc/>
        public abstract int GetHelpWeighting(BuildType audience);

        /// <inheritDoc/>
        public abstract byte[] GetHelpFile(BuildType audience);

        /// <inheritDoc/>
        public abstract string GetFAQContent(BuildType audience);

        #endregion

        #region IDisposable members
        public void Dispose()
        {
            // Passing true tells the subclass the call comes from Dispose rather than a finalizer,
            // so it may release managed resources. SuppressFinalize then stops any finalizer from
            // running again on an already disposed object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritDoc />
        protected abstract void Dispose(bool disposing);
        #endregion

        /// <summary>
        /// These read-only accessors return the values captured by the constructor and never change
        /// afterwards.
        /// </summary>
        protected BuildType BuildType => buildType;
        protected IConfiguration Configuration => configuration;
        protected IDisplayFormat DisplayFormat => displayFormat;
        protected ILoggerFactory Logging => logging;

        /// <summary>
        /// Appends without checking for duplicates, so a button added twice appears twice in
        /// Buttons.
        /// </summary>
        protected void AddRibbonButton(RibbonButton button)
        {
            buttons.Add(button);
        }

        /// <summary>
        /// Appends without checking for duplicates; hints keep the order in which they were added.
        /// </summary>
        protected void AddHint(SearchToPlaceHint hint)
        {
            hints.Add(hint);
        }

    }
}
