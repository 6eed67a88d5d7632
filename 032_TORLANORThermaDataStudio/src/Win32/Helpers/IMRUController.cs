/*
 * Defines the contract for a recent-files list. It covers adding, removing and pinning files or
 * folders, and turning both lists into DevExpress ribbon RecentPinItem entries wired to the given
 * click and pin-change handlers.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Ribbon;
using TORLANOR.ThermaDataStudio.Win32.Helpers;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    public interface IMRUController
    {
        /// <summary>
        /// The nullable pin flags let a caller leave pin state unspecified; each implementation
        /// decides what null means.
        /// </summary>
        void AddFile(string fileName, string filePath, bool? isFilePinned, bool? isFolderPinned);
        void RemoveFile(string fileName, string filePath);
        void PinFile(string filename, string filepath);
        void UnpinFile(string filename, string filepath);
        void PinFolder(string filepath);
        void UnpinFolder(string filepath);

        IEnumerable<RecentPinItem> GetMRUListAsPinItems(RecentItemEventHandler click,
            RecentItemEventHandler pinChanged);

        IEnumerable<RecentPinItem> GetFolderListAsPinItems(RecentItemEventHandler click,
            RecentItemEventHandler pinChanged);
    }
}
