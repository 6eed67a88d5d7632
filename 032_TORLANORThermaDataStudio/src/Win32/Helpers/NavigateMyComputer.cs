/*
 * Fills a DevExpress RecentStackPanel with a file browser that starts in the user's Personal
 * (Documents) folder. One shared instance holds the current path, which SetFolder, SetPath and
 * SetLevelUp change. UpdateMyComputer then rebuilds the panel from that path, or lists the ready
 * drives when asked for the root level. The click handlers passed in are attached to the items, so
 * the caller decides what a click does. It must call one of the setters and then UpdateMyComputer
 * again to show the new location.
 */
using DevExpress.XtraBars.Ribbon;
using TORLANOR.ThermaDataStudio.Win32.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    public sealed class NavigateMyComputer
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode builds the single instance once, on first access to
        /// Instance, even if several threads ask at once.
        /// </summary>
        private static readonly Lazy<NavigateMyComputer> lazy = new Lazy<NavigateMyComputer>(() => new NavigateMyComputer());

        private string CurrentDirectoryPath { get; set; }
        public static NavigateMyComputer Instance
        {
            get
            {
                return lazy.Value;
            }
        }

        private NavigateMyComputer()
        {
            CurrentDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public string GetCurrentDirectoryPath()
        {
            return CurrentDirectoryPath;
        }

        /// <summary>
        /// Always clears the panel and then adds a header, a separator and the listing, in that
        /// order. At the root the header has no handler and drives replace the folder contents.
        /// Elsewhere the header is wired to levelClick.
        /// </summary>
        public void UpdateMyComputer(RecentStackPanel rsp,
                                    bool isRootLevel,
                                    IEnumerable<string> AcceptedFileExtensions,
                                    RecentItemEventHandler fileClick,
                                    RecentItemEventHandler folderClick,
                                    RecentItemEventHandler levelClick)
        {
            rsp.Items.Clear();
            if (!isRootLevel)
            {
                rsp.Items.Add(GetHeaderLabel(false, levelClick));
                rsp.Items.Add(new RecentSeparatorItem());
                rsp.Items.AddRange(GetFolderContentsAsRPI(fileClick, folderClick, AcceptedFileExtensions));
            }
            else
            {
                rsp.Items.Add(GetHeaderLabel(true));
                rsp.Items.Add(new RecentSeparatorItem());
                rsp.Items.AddRange(GetThisPCContentsAsRPI(fileClick, folderClick));
            }
        }

        public void SetFolder(string folder)
        {
            // Path.Combine appends a relative name, e.g. "C:\Users" plus "Docs" gives
            // "C:\Users\Docs". If folder is itself rooted, it replaces the current path.
            CurrentDirectoryPath = Path.Combine(CurrentDirectoryPath, folder);
        }

        public void SetPath(string fullPath)
        {
            CurrentDirectoryPath = fullPath;
        }

        /// <summary>
        /// Returns false and leaves the path unchanged at a root such as "C:\", where
        /// DirectoryInfo.Parent is null.
        /// </summary>
        public bool SetLevelUp()
        {
            DirectoryInfo inf = new DirectoryInfo(CurrentDirectoryPath);
            if (inf.Parent != null)
            {
                CurrentDirectoryPath = inf.Parent.FullName;
                return true;
            }
            return false;
        }

        #region private methods

        /// <summary>
        /// Folders are listed before files, and each group keeps the order the file system returns.
        /// GetDirectories and GetFiles throw if the path is missing or access is denied, and
        /// nothing here catches that.
        /// </summary>
        private IEnumerable<RecentPinItem> GetFolderContentsAsRPI(RecentItemEventHandler fileClick,
                                                                    RecentItemEventHandler folderClick,
                                                                    IEnumerable<string> AcceptedFileExtensions = null)
        {
            DirectoryInfo inf = new DirectoryInfo(CurrentDirectoryPath);
            List<RecentPinItem> items = new List<RecentPinItem>();
            if (inf != null)
            {
                DirectoryInfo[] di = inf.GetDirectories();
                foreach (DirectoryInfo thisDir in di)
                {
                    // ObjectIsHidden returns true for items without the Hidden attribute, so only
                    // those are kept.
                    if (!ObjectIsHidden(thisDir)) continue;
                    items.Add(GetRPI(thisDir.Name, true, null, folderClick));
                }

                FileInfo[] finfo = inf.GetFiles();
                foreach (FileInfo thisFile in finfo)
                {
                    if (!ObjectIsHidden(thisFile)) continue;
                    // FileInfo.Extension includes the leading dot, so accepted values must look
                    // like ".csv". Enumerable.Contains uses default string equality, which is
                    // case-sensitive.
                    if (!AcceptedFileExtensions.Contains(thisFile.Extension)) continue;
                    items.Add(GetRPI(thisFile.Name, false, fileClick, null, thisFile.FullName));
                }
            }

            return items;
        }

        private IEnumerable<RecentPinItem> GetThisPCContentsAsRPI(RecentItemEventHandler fileClick,
                                                            RecentItemEventHandler folderClick)
        {
            // Drives that are not ready, such as an empty optical drive, are skipped, because
            // reading them would throw.
            DriveInfo[] di = DriveInfo.GetDrives(); //we need to eliminate non-ready drives
            List<RecentPinItem> items = new List<RecentPinItem>();
            foreach (DriveInfo drvInfo in di)
            {
                if (!drvInfo.IsReady) continue;
                // The description uses the DriveType enum name, e.g. "Fixed Drive" for a local
                // disk.
                items.Add(GetRPIDrive(drvInfo.Name, string.Format("{0} Drive", drvInfo.DriveType), folderClick));
            }

            return items;
        }

        /// <summary>
        /// Gives true when the DirectoryInfo or FileInfo lacks FileAttributes.Hidden, and false
        /// when it has it or is of any other type.
        /// </summary>
        private bool ObjectIsHidden(Object item)
        {
            if (item.GetType() == typeof(DirectoryInfo))
            {
                return !(((item as DirectoryInfo).Attributes & FileAttributes.Hidden) == FileAttributes.Hidden);
            }
            else if (item.GetType() == typeof(FileInfo))
            {
                return !(((item as FileInfo).Attributes & FileAttributes.Hidden) == FileAttributes.Hidden);
            }
            return false;
        }

        private RecentPinItem GetRPIDrive(string name, string description, RecentItemEventHandler folderClick)
        {
            RecentPinItem rpi = new RecentPinItem()
            {
                Caption = name,
                Description = description,
                PinButtonVisibility = RecentPinButtonVisibility.Auto
            };
            // The using block disposes the Icon after ToBitmap copies it into a Bitmap that the
            // item keeps.
            using (Icon icn = FileIcon.GetSmallIcon(name))
            {
                rpi.Glyph = icn.ToBitmap();
            }
            rpi.ItemClick += folderClick;
            return rpi;
        }

        private RecentPinItem GetRPI(string name,
                                    bool isFolder,
                                    RecentItemEventHandler fileClick,
                                    RecentItemEventHandler folderClick,
                                    string fullPath = "")
        {
            // The handler for the item's own kind is required, and the other one is ignored.
            if ((isFolder) && (folderClick == null))
            {
                throw new ArgumentNullException("folderClick", "An event handler must be provided for the folder click event");
            }
            if ((!isFolder) && (fileClick == null))
            {
                throw new ArgumentNullException("fileClick", "An event handler must be provided for the file click event");
            }

            // This default glyph remains when no path is given or no icon is returned.
            Bitmap icn = Resources.ThermaData_Studio_UnknownFile_Small;
            if ((!isFolder) && (!string.IsNullOrEmpty(fullPath)))
            {
                using (Icon ico = FileIcon.GetSmallIcon(fullPath))
                {
                    if (ico != null)
                    {
                        icn = ico.ToBitmap();
                    }
                }
            }
            RecentPinItem rpi = new RecentPinItem()
            {
                Caption = name,
                Glyph = isFolder ? Resources.Folder : icn,
                PinButtonVisibility = RecentPinButtonVisibility.Auto,
                Tag = fullPath
            };

            if (isFolder)
            {
                rpi.ItemClick += folderClick;
            }
            else
            {
                rpi.ItemClick += fileClick;
            }
            return rpi;
        }

        /// <summary>
        /// Produces the breadcrumb caption. For example, "C:\Users\Docs\" drops its trailing
        /// backslash and becomes "C: » Users » Docs". A share such as "\\server\share" loses its
        /// two leading backslashes and becomes "server » share".
        /// </summary>
        private string SanitisePathForUI()
        {
            string returnPath = CurrentDirectoryPath.Trim().EndsWith("\\") ? CurrentDirectoryPath.Trim().Substring(0, CurrentDirectoryPath.Length - 1) : CurrentDirectoryPath.Trim();
            // In verbatim strings this tests for four literal backslashes, and the next test for
            // two. Four are checked first so that both pairs are removed.
            if (returnPath.StartsWith(@"\\\\"))
            {
                returnPath = returnPath.Substring(4, returnPath.Length - 4);
            }
            if (returnPath.StartsWith(@"\\"))
            {
                returnPath = returnPath.Substring(2, returnPath.Length - 2);
            }
            // This collapses doubled separators first, so each path break turns into a single " »
            // " marker.
            returnPath = returnPath.Replace(@"\\", @"\");
            returnPath = returnPath.Replace(@"\", " » ");
            return returnPath;
        }

        /// <summary>
        /// Builds a separate "Navigate up one level" button whose click runs levelClick.
        /// </summary>
        private RecentButtonItem GetLevelUpButton(RecentItemEventHandler levelClick)
        {
            RecentButtonItem res = new RecentButtonItem()
            {
                Name = "btnUpOneLevel",
                Glyph = Resources.UpOneLevel,
                Padding = new Padding(7, 4, 14, 4),
                GlyphToCaptionIndent = 12,
                SuperTip = SuperToolTipDX.Create("Select to navigate up one level"),
                Caption = "Navigate up one level"
            };
            res.ItemClick += levelClick;
            return res;
        }

        /// <summary>
        /// At the root the caption is "This PC" with the computer glyph. Otherwise it is the
        /// breadcrumb path with the up-level glyph, and it gets a tooltip only when a handler is
        /// supplied.
        /// </summary>
        private RecentPinItem GetHeaderLabel(bool isRootLevel = false, RecentItemEventHandler rieh = null)
        {
            RecentPinItem rsi = new RecentPinItem()
            {
                Name = "btnFilePath",
                Caption = isRootLevel ? "This PC" : SanitisePathForUI(),
                Glyph = isRootLevel ? Resources.Computer16 : Resources.UpOneLevel,
                PinButtonVisibility = RecentPinButtonVisibility.Auto
            };
            if (rieh != null)
            {
                rsi.ItemClick += rieh;
                rsi.SuperTip = SuperToolTipDX.Create("Select to navigate up one level");
            }
            return rsi;
        }
        #endregion
    }
}
