/*
 * Saves and restores a document's probe map windows as one nested delimited string. '¬' separates
 * windows, '|' separates a window's fields and '^' separates a label's fields. The outer class
 * reads a version and a window count, then passes each window chunk to SavedProbeMapWindow, which
 * passes each label chunk to LabelInformation. The in-document form stores the background image as
 * inline Base64 text and keys labels by probe label ID. The outside-document form writes the image
 * to a PNG file, stores its path and keys labels by serial number. On load, ID and serial lookups
 * go through delegates bound to this document's Guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;

namespace ProbeMapAddIn
{
    /// <summary>
    /// Probe Map windows serialisation class
    /// </summary>
    internal class ProbeMapAddInSettings
    {
        /// <summary>
        /// Maps (document id, probe label id) to a serial number; reached through
        /// GetSerialNumberForInternal when a version-1 label is read.
        /// </summary>
        private readonly Func<Guid, int, string> _getSerialNumberFor;
        /// <summary>
        /// Reverse lookup, (document id, serial number) to probe label id; reached through
        /// GetProbeIDForInternal when a version-2 label is read.
        /// </summary>
        private readonly Func<Guid, string, int> _getProbeIdFor;
        private readonly Guid _documentId;

        /// <summary>
        /// Example: "1¬2¬&lt;w1&gt;¬&lt;w2&gt;¬" splits into
        /// ["1","2","&lt;w1&gt;","&lt;w2&gt;",""]. A count of 2 reads indexes 2 and 3, and the
        /// trailing empty entry left by the final separator is never read.
        /// </summary>
        internal ProbeMapAddInSettings(string value, Func<Guid, int, string> GetSerialNumberFor, Func<Guid, string, int> GetProbeIDFor, Guid DocumentID)
        {
            _getSerialNumberFor = GetSerialNumberFor;
            _getProbeIdFor = GetProbeIDFor;
            _documentId = DocumentID;

            // The list is created before any early return, so a null, empty, too short or wrongly
            // versioned value still leaves an empty, non-null ListOfWindows.
            ListOfWindows = new List<SavedProbeMapWindow>();

            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            var mSplitValue = value.Split('¬');
            if (mSplitValue.Length < 2)
            {
                return;
            }
            // Only headers "1" and "2" are read; any other header is ignored silently and gives no
            // windows rather than an exception.
            if ((mSplitValue[0].CompareTo("1") != 0) && (mSplitValue[0].CompareTo("2") != 0))
            {
                return;
            }
            // A count that is not an integer makes int.Parse throw FormatException out of the
            // constructor.
            int mNoOfWindows = int.Parse(mSplitValue[1]);
            for (int i = 0; i < mNoOfWindows; i++)
            {
                // The bound instance methods are passed instead of the raw delegates, so windows
                // and labels can resolve IDs without knowing the document id.
                ListOfWindows.Add(new SavedProbeMapWindow(mSplitValue[i + 2], GetSerialNumberForInternal, GetProbeIDForInternal));
            }
        }

        private int GetProbeIDForInternal(string arg)
        {
            // Uses the document id captured at construction, so every lookup from this settings
            // object is scoped to one document.
            return _getProbeIdFor.Invoke(_documentId, arg);
        }

        private string GetSerialNumberForInternal(int arg)
        {
            return _getSerialNumberFor.Invoke(_documentId, arg);
        }

        /// <summary>
        /// Starts with no windows; used when settings are built in code rather than read from a
        /// saved string.
        /// </summary>
        internal ProbeMapAddInSettings()
        {
            ListOfWindows = new List<SavedProbeMapWindow>();
        }

        internal List<SavedProbeMapWindow> ListOfWindows { get; private set; }

        // '%' and the three separators in names and descriptions that users type are written as
        // codes, so they cannot split the fields; the loader turns the codes back.
        private static string Escape(string text) => text?.Replace("%", "%25").Replace("¬", "%AC").Replace("|", "%7C").Replace("^", "%5E");

        /// <summary>
        /// Undoes Escape in reverse order with "%25" last. A typed "%7C" is saved as "%257C";
        /// replacing "%7C" first leaves it unchanged, then "%25" gives back "%7C". Doing "%25"
        /// first would turn it into "|".
        /// </summary>
        private static string Unescape(string text) => text.Replace("%5E", "^").Replace("%7C", "|").Replace("%AC", "¬").Replace("%25", "%");

        /// <summary>
        /// Always writes header "1" and ends every window with '¬', so the output ends in a
        /// trailing separator that the constructor ignores because it reads only the counted
        /// entries.
        /// </summary>
        internal string GetSettingsToSave()
        {
            var mBuilder = new StringBuilder();
            mBuilder.Append("1¬");
            mBuilder.Append(ListOfWindows.Count);
            mBuilder.Append("¬");
            foreach (SavedProbeMapWindow mSavedProbeMapWindow in ListOfWindows)
            {
                mBuilder.Append(mSavedProbeMapWindow.GetSerializationString());
                mBuilder.Append("¬");
            }

            return mBuilder.ToString();
        }


        /// <summary>
        /// Same header and layout as GetSettingsToSave. Each window uses its outside-document form,
        /// which can write image files to disk while the string is built.
        /// </summary>
        internal string GetSettingsToSaveOutsideDocument()
        {
            var mBuilder = new StringBuilder();
            mBuilder.Append("1¬");
            mBuilder.Append(ListOfWindows.Count);
            mBuilder.Append("¬");
            foreach (SavedProbeMapWindow mSavedProbeMapWindow in ListOfWindows)
            {
                mBuilder.Append(mSavedProbeMapWindow.GetSerializationStringOutsideDocument());
                mBuilder.Append("¬");
            }

            return mBuilder.ToString();
        }

        internal class SavedProbeMapWindow
        {
            internal SavedProbeMapWindow(Guid controlID, string controlName, Size windowSize, string backgroundImage)
            {
                ControlID = controlID;
                ControlName = controlName;
                WindowSize = windowSize;
                BackgroundImage = backgroundImage;
                SavedLabels = new List<LabelInformation>();
                // New windows are marked to be saved when closed; the string constructor sets the
                // same default.
                SaveOnClose = true;
            }


            /// <summary>
            /// 
            /// </summary>
            /// <param name="value">"1|&lt;probe map id string&gt;|&lt;Control name string&gt;|&lt;Height double&gt;|&lt;Width double&gt;|&lt;background image string&gt;|&lt;isLocked bool&gt;
            /// |&lt;noDescriptions bool&gt;|&lt;no of labels&gt;|&lt;labelInformation&gt;|&lt;..&gt;|etc."</param>
            internal SavedProbeMapWindow(string value, Func<int, string> GetSerialNumberFor, Func<string, int> GetProbeIDFor)
            {
                // The label list exists before the early return, so an empty value gives a window
                // with no labels and default field values.
                SavedLabels = new List<LabelInformation>();

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                var mSplitValue = value.Split('|');
                if (mSplitValue.Length >= 1)
                {
                    // A non-numeric version makes int.Parse throw FormatException; any version
                    // other than 1 throws ArgumentOutOfRangeException.
                    int mVersion = int.Parse(mSplitValue[0]);
                    if (mVersion != 1)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                }

                if (mSplitValue.Length < 8)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                ControlID = new Guid(mSplitValue[1]);
                ControlName = Unescape(mSplitValue[2]);
                // Size takes width first, but the string holds height at index 3 and width at
                // index 4, so the indexes are swapped here.
                WindowSize = new Size(double.Parse(mSplitValue[4]), double.Parse(mSplitValue[3]));
                // A path to an existing file directly inside the default images folder is read
                // back into Base64, which turns an outside-document save into the inline form. Any
                // other text, including Base64 itself, is kept as stored.
                if (File.Exists(mSplitValue[5]) && IsInDefaultImagesFolder(mSplitValue[5]))
                {
                    BackgroundImage = System.Convert.ToBase64String(File.ReadAllBytes(mSplitValue[5]));
                }
                else
                {
                    BackgroundImage = mSplitValue[5];
                }

                IsLocked = bool.Parse(mSplitValue[6]);
                DescriptionLabelsShown = bool.Parse(mSplitValue[7]);
                // Label chunks start at index 9, right after the count, and each occupies one '|'
                // field because labels use '^' internally.
                var mNoOfLabels = int.Parse(mSplitValue[8]);
                for (int i = 0; i < mNoOfLabels; i++)
                {
                    try
                    {
                        SavedLabels.Add(new LabelInformation(mSplitValue[9 + i], GetSerialNumberFor, GetProbeIDFor));
                    }catch(ArgumentNullException)
                    {
                        //A label saved without a serial number comes back empty; such labels are skipped
                    }
                }
                SaveOnClose = true;
            }

            private static string GetDefaultImagesFolder()
            {
                // Per-user local application data folder, shared by the loader and by
                // GetSerializationStringOutsideDocument, so images written on save are recognised
                // on load.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),Path.Combine("TORLANOR Ltd","ThermaData Studio" ,"Probe Maps", "Default Images"));
            }

            private static bool IsInDefaultImagesFolder(string path)
            {
                try
                {
                    // Compares only the file's own directory with the folder, ignoring case and
                    // trailing separators. "<folder>\a.png" matches; "<folder>\sub\a.png" does
                    // not.
                    string mFolder = Path.GetFullPath(GetDefaultImagesFolder()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    string mDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
                    return mDirectory != null && string.Equals(mDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), mFolder, StringComparison.OrdinalIgnoreCase);
                }
                catch (Exception)
                {
                    // Any failure from the path APIs, such as a malformed path, counts as not in
                    // the folder, so the value is then kept as plain text.
                    return false;
                }
            }

            internal IList<LabelInformation> SavedLabels { get; set; }

            internal Guid ControlID { get; set; }
            internal string ControlName { get; set; }
            internal Size WindowSize { get; set; }
            internal string BackgroundImage { get; set; }

            internal bool DescriptionLabelsShown { get; set; }
            internal bool IsLocked { get; set; }

            /// <summary>
            /// 
            /// </summary>
            /// <returns>"1|&lt;probe map id string&gt;|&lt;Control name string&gt;|&lt;Height double&gt;|&lt;Width double&gt;|&lt;background image string&gt;|&lt;isLocked bool&gt;
            /// |&lt;noDescriptions bool&gt;|&lt;no of labels&gt;|&lt;labelInformation&gt;|&lt;..&gt;|etc."</returns>
            internal string GetSerializationString()
            {
                // In-document form: the image is kept inline, and a null or empty image gives an
                // empty field, so field positions stay fixed for the loader.
                var mBuilder = new StringBuilder();
                mBuilder.Append("1|");
                mBuilder.Append(ControlID.ToString());
                mBuilder.Append("|");
                mBuilder.Append(Escape(ControlName));
                mBuilder.Append("|");
                mBuilder.Append(WindowSize.Height.ToString());
                mBuilder.Append("|");
                mBuilder.Append(WindowSize.Width.ToString());
                mBuilder.Append("|");
                if (!string.IsNullOrEmpty(BackgroundImage))
                {
                    mBuilder.Append(BackgroundImage);
                }
                mBuilder.Append("|");
                mBuilder.Append(IsLocked.ToString());
                mBuilder.Append("|");
                mBuilder.Append(DescriptionLabelsShown.ToString());
                mBuilder.Append("|");
                // The count comes before the labels so the loader knows how many fields to read
                // after index 8.
                mBuilder.Append(SavedLabels.Count.ToString());
                foreach (var mSavedLabel in SavedLabels)
                {
                    mBuilder.Append("|");
                    mBuilder.Append(mSavedLabel.SerialisationString);
                }

                return mBuilder.ToString();
            }

            internal bool SaveOnClose { get; set; }

            public string GetSerializationStringOutsideDocument()
            {
                var mBuilder = new StringBuilder();
                mBuilder.Append("1|");
                mBuilder.Append(ControlID.ToString());
                mBuilder.Append("|");
                mBuilder.Append(Escape(ControlName));
                mBuilder.Append("|");
                mBuilder.Append(WindowSize.Height.ToString());
                mBuilder.Append("|");
                mBuilder.Append(WindowSize.Width.ToString());
                mBuilder.Append("|");
                if (!string.IsNullOrEmpty(BackgroundImage))
                {
                    //Need to create a image file from the string
                    string mFilePath = Path.Combine(GetDefaultImagesFolder(), Guid.NewGuid().ToString("N") + ".png");
                    // Decodes the Base64 image into a bitmap and saves it as PNG under a new
                    // random name, creating the folder if needed. Each call writes a new file, and
                    // text that is not Base64 makes Convert.FromBase64String throw
                    // FormatException.
                    using (System.Drawing.Bitmap mBitmap = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(new MemoryStream(Convert.FromBase64String(BackgroundImage))))
                    {
                        string mDirectory = Path.GetDirectoryName(mFilePath);
                        if (!Directory.Exists(mDirectory))
                        {
                            Directory.CreateDirectory(mDirectory);
                        }
                        mBitmap.Save(mFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    mBuilder.Append(mFilePath);
                }
                mBuilder.Append("|");
                mBuilder.Append(IsLocked.ToString());
                mBuilder.Append("|");
                mBuilder.Append(DescriptionLabelsShown.ToString());
                mBuilder.Append("|");
                mBuilder.Append(SavedLabels.Count.ToString());
                // A label with no serial number or description writes an empty field; the loader
                // gets ArgumentNullException for it and drops that label.
                foreach (var mSavedLabel in SavedLabels)
                {
                    if (mSavedLabel != null)
                    {
                        mBuilder.Append("|");
                        mBuilder.Append(mSavedLabel.SerialisationStringOutsideDocument);
                    }
                }

                return mBuilder.ToString();
            }



            internal class LabelInformation
            {
                /// <summary>
                /// Set only in the constructors; it is the label's identity in the outside-document
                /// form.
                /// </summary>
                readonly string _serialNumber;

                internal LabelInformation(int probeLabelID, string serialNumber, Point defaultLocation, string description)
                {
                    this._serialNumber = serialNumber;
                    this.ProbeLabelID = probeLabelID;
                    this.DefaultLocation = defaultLocation;
                    this.Description = description;
                }

                /// <summary>
                /// Accepts "1^&lt;id&gt;^&lt;x&gt;^&lt;y&gt;^&lt;description&gt;" or
                /// "2^&lt;serial&gt;^&lt;x&gt;^&lt;y&gt;^&lt;description&gt;". An empty value
                /// throws ArgumentNullException, which the window loader catches to skip the label.
                /// </summary>
                internal LabelInformation(string value, Func<int, string> GetSerialNumberFor, Func<string, int> GetProbeIDFor)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentNullException("value");
                    }
                    if (value.StartsWith("1^"))
                    {
                        var mSplitValue = value.Split('^');

                        this.ProbeLabelID = int.Parse(mSplitValue[1]);
                        // Version 1 holds only the ID, so the serial comes from the delegate; the
                        // delegate's result, possibly null, is kept as is.
                        _serialNumber = GetSerialNumberFor.Invoke(ProbeLabelID);
                        this.DefaultLocation = new Point(double.Parse(mSplitValue[2]), double.Parse(mSplitValue[3]));
                        this.Description = Unescape(mSplitValue[4]);
                    }
                    else if (value.StartsWith("2^"))
                    {
                        var mSplitValue = value.Split('^');

                        _serialNumber = mSplitValue[1];
                        // Version 2 holds the serial, so the ID for the current document comes
                        // from the reverse lookup.
                        ProbeLabelID = GetProbeIDFor.Invoke(_serialNumber);
                        DefaultLocation = new Point(double.Parse(mSplitValue[2]), double.Parse(mSplitValue[3]));
                        Description = Unescape(mSplitValue[4]);
                    }
                    else
                    {
                        // Any other prefix throws ArgumentException, which the window loader does
                        // not catch, so loading the whole window fails.
                        throw new ArgumentException("value");
                    }
                }
                /// <summary>
                /// Keyed by probe label ID, which is resolved within the current document.
                /// </summary>
                internal string SerialisationString
                {
                    get
                    {
                        var mBuilder = new StringBuilder();
                        mBuilder.Append("1^");
                        mBuilder.Append(this.ProbeLabelID.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(this.DefaultLocation.X.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(this.DefaultLocation.Y.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(Escape(this.Description));
                        return mBuilder.ToString();
                    }
                }

                internal string SerialisationStringOutsideDocument
                {
                    get
                    {
                        // A label with no serial number gives an empty string instead of failing,
                        // so the window still saves and only this label is lost.
                        if (this._serialNumber == null)
                        {
                            return string.Empty;
                        }

                        // Labels with no description are also written as empty and so are dropped
                        // on reload.
                        if (string.IsNullOrEmpty(this.Description))
                        {
                            return string.Empty;
                        }

                        var mBuilder = new StringBuilder();
                        // Keyed by serial number, so the label can be matched to a probe in a
                        // different document through GetProbeIDFor.
                        mBuilder.Append("2^");
                        mBuilder.Append(this._serialNumber.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(this.DefaultLocation.X.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(this.DefaultLocation.Y.ToString());
                        mBuilder.Append("^");
                        mBuilder.Append(Escape(this.Description));
                        return mBuilder.ToString();
                    }
                }

                internal int ProbeLabelID { get; set; }
                internal Point DefaultLocation { get; set; }
                internal String Description { get; set; }
            }
        }
    }
}
