/*
 * Covers how extensions are found and loaded. The test assembly marks itself as a DataView
 * extension through assembly attributes, and its Guid attribute becomes the extension's Id. One
 * test copies the assembly into a temporary folder and checks that the manager's scan and bulk
 * load skip it. There it reports no progress, writes no enabled key and loads nothing. Another
 * builds an Extension straight from the file, reads its metadata, then loads and initialises it
 * against a stub host. TestHost supplies that host; its members return null, false or zero and do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using TORLANOR.ThermaDataStudio.Extension.ExtensionClasses;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using Xunit;

// The test assembly is itself a (not Authenticode-signed) extension DLL for these tests.
[assembly: ThermaDataStudioExtension("P042 test extension", ThermaDataStudioExtensionType.DataView, "TORLANOR.ThermaDataStudio.Tests.P042.TestExtension")]
[assembly: Guid("0a420042-5e57-4e0a-9042-000000000042")]

namespace TORLANOR.ThermaDataStudio.Tests.P042
{
    public class TestExtension : ExtensionBase
    {
        /// <summary>
        /// Takes the four values passed to Load in the second test below.
        /// </summary>
        public TestExtension(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build) : base(loggerFactory, configuration, displayFormat, build) { }
        public IStudioExtensionHost Host;
        /// <summary>
        /// Keeps the host so the test can check that initialisation passed on the host it was
        /// given.
        /// </summary>
        public override Task InitialiseExtensionAsync(IStudioExtensionHost host) { Host = host; return Task.FromResult(0); }
        public override Task ExecuteSearchHintAsync(Guid hintID) => Task.FromResult(0);
        public override int GetHelpWeighting(BuildType audience) => 0;
        public override byte[] GetHelpFile(BuildType audience) => null;
        public override string GetFAQContent(BuildType audience) => null;
        protected override void Dispose(bool disposing) { }
    }

    internal class TestHost : IStudioExtensionHost
    {
        public IReadOnlyList<Extension.Handlers.Document> ListOfDocuments => null;
        public IReadOnlyList<LiveInstrument> ListOfLiveProbes => null;
        public INotifiableTheme Theme => null;
        public IntPtr Win32Window => IntPtr.Zero;
        public void ShowMDIChild(Guid extensionID, string name, object control, Guid controlID, Guid documentID, bool visibility) { }
        public void RequestNewDocument() { }
        public bool CreateDocumentFile(string filename, bool interactiveOpen, IList<HistoricReading> historicReadings, IDictionary<int, ISensorSettings> sensorInformation, IDictionary<string, string> additionalInformation) => false;
        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text) { }
        public event PropertyChangedEventHandler PropertyChanged;
        public void Dispose() { }
    }

    public class ExtensionManagerTests
    {
        private static readonly string TestDll = typeof(TestExtension).Assembly.Location;

        [Fact]
        public async Task LoadAllSkipsTheUnsignedExtensionDll()
        {
            var folder = Path.Combine(Path.GetTempPath(), "P042Ext" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The copy is named P042Ext, which is the name used in the AddIns key checked below.
            File.Copy(TestDll, Path.Combine(folder, "P042Ext.dll"));
            var configuration = new ConfigurationBuilder().AddInMemoryCollection().Build();
            var progress = new List<string>();

            // The scan finds nothing in the folder, matching the assembly-level note that this DLL
            // is not Authenticode-signed.
            Assert.Empty(ExtensionManager.ScanExtensionsFolder(folder));
            await ExtensionManager.LoadAllExtensionsAsync(new[] { folder }, NullLoggerFactory.Instance, configuration, new TestDisplayFormat(), BuildType.Default,
                new Dictionary<ThermaDataStudioExtensionType, IStudioExtensionHost> { { ThermaDataStudioExtensionType.DataView, new TestHost() } },
                (text, position, total) => progress.Add(text));

            Assert.Empty(progress);
            Assert.Null(configuration["AddIns:P042Ext:Enabled"]);
            // The file is skipped before any progress callback, configuration write or load
            // happens.
            Assert.Equal(0, ExtensionManager.LoadedExtensionCount());
        }

        [Fact]
        public async Task ExtensionReadWithCecilLoadsAndInitialisesWithItsHost()
        {
            // The constructor only reads the attributes; the extension object is not created until
            // Load.
            var extension = new Extension.Manager.Extension(TestDll);
            Assert.Equal("P042 test extension", extension.DisplayName);
            Assert.Equal(ThermaDataStudioExtensionType.DataView, extension.ExtensionType);
            Assert.Equal(new Guid("0a420042-5e57-4e0a-9042-000000000042"), extension.Id);

            extension.Load(NullLoggerFactory.Instance, new ConfigurationBuilder().Build(), new TestDisplayFormat(), BuildType.Default);
            var host = new TestHost();
            // InitialiseAsync is not public, so it is found by reflection and its returned task is
            // awaited.
            await (Task)typeof(Extension.Manager.Extension).GetMethod("InitialiseAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(extension, new object[] { host, NullLoggerFactory.Instance });

            Assert.True(extension.IsLoaded);
            Assert.True(extension.IsInitialised);
            Assert.Same(host, ((TestExtension)extension.ExtensionObject).Host);
            // The base class exposes the attribute's display name as Name.
            Assert.Equal("P042 test extension", ((TestExtension)extension.ExtensionObject).Name);
        }

        [Fact]
        public void DllWithoutTheAttributeIsNotAnExtension()
        {
            // The manager's own assembly has no extension attribute, so reading it as an extension
            // throws.
            Assert.Throws<NotSupportedException>(() => new Extension.Manager.Extension(typeof(Extension.Manager.Extension).Assembly.Location));
        }
    }
}
