using DevExpress.XtraBars.Ribbon;
using TORLANOR.ThermaDataStudio.Win32.Properties;
using TORLANOR.ThermaDataStudio.Win32.Rbn;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    /*
     * Deserialization of JSON object code taken from:
     * http://www.newtonsoft.com/json/help/html/DeserializeWithJsonNet.htm
     * 
     * Serializing of JSON object code taken from:
     * http://www.newtonsoft.com/json/help/html/SerializeWriteJson.htm
     */

    public class MRUController : IMRUController
    {
        /// <summary>
        /// Ordered oldest first: new or reused entries go to the end, and the pin-item builders
        /// reverse the order for display. After loading an empty file this field holds null, so
        /// every reader checks for null first.
        /// </summary>
        private List<MRUObject> MRUList;
        private string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
            + @"\TORLANOR Ltd\ThermaData Studio\config";
        private string name = "recentfiles.json";
        /// <summary>
        /// Maximum number of entries that AddFile keeps.
        /// </summary>
        private int Capacity = 10;

        public MRUController()
        {
            MRUList = new List<MRUObject>();
            // Creates an empty file when none exists. The config folder must already exist for
            // this to succeed.
            this.ValidateMRUFile();
            this.LoadMRUFile();
        }

        /// <summary>
        /// Returns the full path of the MRU List
        /// </summary>
        /// <returns></returns>
        private string GetFullPath()
        {
            return Path.Combine(path, name);
        }

        /// <summary>
        /// Removes the specified file from the MRU List. Returns true if an item was removed;
        /// otherwise returns false
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool RemoveFromMRUList(string fileName, string filePath)
        {
            MRUObject mdl = GetExistingFile(fileName, filePath);

            if (mdl != null)
            {
                MRUList.Remove(mdl);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the matching MRU object from the list, if it exists
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private MRUObject GetExistingFile(string fileName, string filePath)
        {
            // Matches on both name and folder, ignoring case. The stored values are trimmed, while
            // the arguments are compared as given.
            if (MRUList != null)
                return MRUList.Where(x => x.Filename.Equals(fileName, StringComparison.OrdinalIgnoreCase)
                && x.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            return null;
        }

        /// <summary>
        /// Returns all the matching folder MRU objects.  The List will be empty if none found
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private List<MRUObject> GetExistingFolders(string filePath)
        {
            if (MRUList != null)
                return MRUList.Where(x => x.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase)).ToList();

            return new List<MRUObject>();
        }

        /// <summary>
        /// If the file doesnt exist, it will be created
        /// </summary>
        private void ValidateMRUFile()
        {
            if (!File.Exists(GetFullPath()))
                File.Create(GetFullPath()).Dispose();
        }

        /// <summary>
        /// Loads the MRU file
        /// </summary>
        private void LoadMRUFile()
        {
            MRUList = new List<MRUObject>();
            var json = File.ReadAllText(GetFullPath());

            // Newtonsoft returns null for an empty file. Entries are rebuilt through the MRUObject
            // constructor, so a stored blank name or path makes the load throw.
            MRUList = JsonConvert.DeserializeObject<List<MRUObject>>(json);
        }

        /// <summary>
        /// Writes MRU List to file
        /// </summary>
        private void UpdateMRUFile()
        {
            JsonSerializer serializer = new JsonSerializer();
            File.Delete(GetFullPath());//delete it first, otherwise serializing on top of each other means
                                        //the objects are appended to the back of the current json and doesnt update to just the newest
                                        //version of the List<MRUObject>

            using (StreamWriter sw = new StreamWriter(GetFullPath()))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(sw, MRUList);
            }

            //Needs to be done to stay updated
            LoadMRUFile();
        }
        #region Public Methods

        /// <summary>
        /// Removes the specified file and path from the list of recently used files
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        public void RemoveFile(string fileName, string filePath)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException("fileName", "Valid filename was not supplied");

            if (String.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException("filePath", "Valid file path was not supplied");

            //If the file exists in the MRU List, Remove it.
            if (RemoveFromMRUList(fileName, filePath))
            {
                //Always update the MRU File
                UpdateMRUFile();
            }
        }

        /// <summary>
        /// Adds the specified file to a list of used files.  MRU object stores:
        /// "filename" "full path" isPinned isFolderPinned
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="isFilePinned"></param>
        /// <param name="isFolderPinned"></param>
        public void AddFile(string fileName, string filePath, bool? isFilePinned, bool? isFolderPinned)
        {
            // isFilePinned and isFolderPinned work as overrides: null keeps the existing entry's
            // flag, or false for a new entry. A non-null value replaces the flag.
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException("fileName", "Valid filename was not supplied");

            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException("filePath", "Valid file path was not supplied");

            bool filePinned = false;
            bool folderPinned = false;

            // The lookup runs before the removal below, so the old pin flags are still available.
            MRUObject tmpMRUopbj = GetExistingFile(fileName, filePath);

            filePinned = isFilePinned == null ? tmpMRUopbj == null ? false : tmpMRUopbj.IsFilePinned : isFilePinned.Value;
            folderPinned = isFolderPinned == null? tmpMRUopbj == null ? false : tmpMRUopbj.IsFolderPinned : isFolderPinned.Value;

            //Create the MRU object
            MRUObject mdl = new MRUObject(fileName, filePath, filePinned, folderPinned);

            if (MRUList == null)
                MRUList = new List<MRUObject>();

            //If the file exists in the MRU List, Remove it.
            RemoveFromMRUList(fileName, filePath);
            //Re-add it to the list.  This file should be moved to the top of the MRU list since the most recently used files are at the top
            MRUList.Add(mdl);

            //If the Capacity is exceeded, remove the N first items that removes the capacity
            if (MRUList.Count() > Capacity)
            {
                int countToRemove = MRUList.Count - Capacity;
                for (int i = 0; i < countToRemove; i++)
                    MRUList.RemoveAt(i);
            }

            //Always update the MRU File
            UpdateMRUFile();
        }

        /// <summary>
        /// Pins the specified file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="filepath"></param>
        public void PinFile(string filename, string filepath)
        {
            // Keeps the folder flag and sets only the file flag. The file must already be in the
            // list.
            MRUObject tmpMRUopbj = GetExistingFile(filename, filepath);

            AddFile(filename, filepath, true, tmpMRUopbj.IsFolderPinned);
        }

        /// <summary>
        /// Unpins the specified file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="filepath"></param>
        public void UnpinFile(string filename, string filepath)
        {
            MRUObject tmpMRUopbj = GetExistingFile(filename, filepath);

            AddFile(filename, filepath, false, tmpMRUopbj.IsFolderPinned);
        }

        /// <summary>
        /// Pins all the files of a folder
        /// </summary>
        /// <param name="filepath"></param>
        public void PinFolder(string filepath)
        {
            // GetExistingFolders returns a copy, so AddFile can reorder and reload MRUList while
            // this loop runs. Each entry is rewritten to disk separately and moved to the end of
            // the list.
            List<MRUObject> tmpMRUopbj = GetExistingFolders(filepath);

            foreach(MRUObject item in tmpMRUopbj)
            {
                AddFile(item.Filename, item.FilePath, item.IsFilePinned, true);
            }
        }

        /// <summary>
        /// Unpins all the files of a folder
        /// </summary>
        /// <param name="filepath"></param>
        public void UnpinFolder(string filepath)
        {
            List<MRUObject> tmpMRUopbj = GetExistingFolders(filepath);

            foreach (MRUObject item in tmpMRUopbj)
            {
                AddFile(item.Filename, item.FilePath, item.IsFilePinned, false);
            }
        }

        /// <summary>
        /// Returns a list of PinItems
        /// </summary>
        /// <param name="click"></param>
        /// <param name="pinChanged"></param>
        /// <returns></returns>
        public IEnumerable<RecentPinItem> GetMRUListAsPinItems(RecentItemEventHandler click, RecentItemEventHandler pinChanged)
        {
            if (click == null)
                throw new ArgumentNullException("click", "A valid button click RecentItemEventHandler was not received");

            if (pinChanged == null)
                throw new ArgumentNullException("pinChanged", "A valid pin changed RecentItemEventHandler was not received");

            if (MRUList == null)
                MRUList = new List<MRUObject>();

            if (MRUList.Count > 0)
            {
                List<RecentPinItem> buttons = new List<RecentPinItem>();

                foreach (MRUObject mdl in MRUList)
                {
                    RecentPinItem btn = new RecentPinItem()
                    {
                        Caption = mdl.Filename,
                        Description = mdl.FilePath,
                        ShowDescription = true,
                        PinButtonChecked = mdl.IsFilePinned,
                        PinButtonVisibility = RecentPinButtonVisibility.Whenever
                    };

                    // Falls back to a stock image when the file's icon cannot be read, for example
                    // when the file has been deleted.
                    using (Icon icn = FileIcon.GetLargeIcon(mdl.GetFullFilename()))
                    {
                        if (icn != null)
                            btn.Glyph = icn.ToBitmap();
                        else
                            btn.Glyph = TORLANOR.ThermaDataStudio.Win32.Properties
                                .Resources.ThermaData_Studio_UnknownFile;
                    }

                    btn.ItemClick += click;
                    btn.PinButtonCheckedChanged += pinChanged;

                    buttons.Add(btn);
                }

                // Reversing shows the most recently used entry first.
                buttons.Reverse();
                return buttons;
            }

            return null;
        }


        /// <summary>
        /// One item per distinct folder. The first entry seen for a folder supplies the Tag (a
        /// filename) and the pin state; because the list is oldest first, that is the oldest entry
        /// in the folder. Returns null when there are no entries.
        /// </summary>
        public IEnumerable<RecentPinItem> GetFolderListAsPinItems(RecentItemEventHandler click, RecentItemEventHandler pinChanged)
        {
            if (click == null)
                throw new ArgumentNullException("click", "A valid button click RecentItemEventHandler was not received");

            if (pinChanged == null)
                throw new ArgumentNullException("pinChanged", "A valid pin changed RecentItemEventHandler was not received");

            if (MRUList == null)
                MRUList = new List<MRUObject>();

            if (MRUList.Count > 0)
            {
                List<RecentPinItem> buttons = new List<RecentPinItem>();

                foreach (MRUObject mdl in MRUList)
                {
                    DirectoryInfo di = new DirectoryInfo(mdl.FilePath);
                    // Duplicate folders are detected by an exact, case-sensitive match on both
                    // name and full path.
                    if (buttons.Where(btn => btn.Caption.Equals(di.Name) && btn.Description.Equals(di.FullName)).FirstOrDefault() == null)
                    {
                        RecentPinItem btn = new RecentPinItem()
                        {
                            Caption = di.Name,
                            Description = di.FullName,
                            Tag = mdl.Filename,
                            ShowDescription = true,
                            PinButtonChecked = mdl.IsFolderPinned,
                            PinButtonVisibility = RecentPinButtonVisibility.Whenever,
                            Glyph = Resources.LargeFolder24
                        };


                        btn.ItemClick += click;
                        btn.PinButtonCheckedChanged += pinChanged;

                        buttons.Add(btn);
                    }
                }

                buttons.Reverse();
                return buttons;
            }

            return null;
        }
        #endregion
    }
}
