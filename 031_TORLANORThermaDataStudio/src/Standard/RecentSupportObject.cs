/*
 * Reads the recent-file and recent-directory lists from the Application:RecentFiles and
 * Application:RecentDirectories configuration sections when constructed, and adds entries by
 * writing into those same sections.
 */
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public class RecentSupportObject
    {
        private readonly IConfiguration config;
        private readonly IEnumerable<string> recentFilesConfigSection;
        private readonly IEnumerable<string> recentDirectoriesConfigSection;

        public RecentSupportObject(IConfiguration config)
        {
            this.config = config;

            this.recentFilesConfigSection = config.GetSection("Application:RecentFiles").AsEnumerableKeys(true);
            this.recentDirectoriesConfigSection = config.GetSection("Application:RecentDirectories").AsEnumerableKeys(true);
        }


        public IEnumerable<string> RecentFiles => this.recentFilesConfigSection; 

        public IEnumerable<string> RecentDirectories => this.recentDirectoriesConfigSection;

        public void AddRecentDirectory(string recentDirectory)
        {
            this.config.GetSection("Application:RecentDirectories")[recentDirectory] = recentDirectory;
        }

        public void AddRecentFile(string fileName, bool isPinned)
        {
            // Each path is stored as both key and value, so adding a file already present
            // overwrites its entry instead of adding a duplicate; AddRecentDirectory behaves the
            // same way.
            this.config.GetSection("Application:RecentFiles")[fileName] = fileName;
        }
    }

}
