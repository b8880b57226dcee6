/*
 * Describes one FTP directory-listing entry: flags, owner, group, folder flag, timestamp, name and
 * a size kept as text.
 */
using System;

namespace Beldevo.Year_2021_Rep.FtpService
{
    public class FileStruct
    {
        public string Flags { get; set; }
        public string Owner { get; set; }
        public string Group { get; set; }
        public bool IsDirectory { get; set; }
        public DateTime CreateTime { get; set; }
        public string Name { get; set; }
        public string fileSize { get; set; }
    }
}
