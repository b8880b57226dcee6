/*
 * Integration tests that drive FtpServiceViewModel against the fixture's server: listing, folder
 * navigation, area-code folders, size and delete, and Unix and Windows listing lines.
 */
using System;
using System.IO;
using System.Linq;
using Beldevo.Year_2021_Rep.FtpService;
using Xunit;

namespace FtpService.Tests
{
    public class FtpServiceViewModelTests : IClassFixture<FtpServerFixture>
    {
        /// <summary>
        /// This is the expected listing of the fixture's 数据上报 folder in the format Names produces:
        /// sorted, with folders marked by a trailing slash.
        /// </summary>
        private const string ReportFolder = "a.txt,big.zip,report 2021.xls,sub/,up/";
        private readonly FtpServerFixture ftp;
        /// <summary>
        /// xUnit builds a new test class for each test, so each test gets a fresh view model while
        /// the server and FTPConfig are shared.
        /// </summary>
        private readonly FtpServiceViewModel vm = new FtpServiceViewModel();

        public FtpServiceViewModelTests(FtpServerFixture ftp)
        {
            this.ftp = ftp;
        }

        private static string Names(System.Collections.Generic.IEnumerable<FileStruct> list)
        {
            return string.Join(",", list.OrderBy(f => f.Name).Select(f => f.Name + (f.IsDirectory ? "/" : "")));
        }

        [Fact]
        public void ConnectListsTheReportFolder()
        {
            // A path of a single space lists the fixture's 数据上报 folder.
            Assert.Equal(ReportFolder, Names(vm.GetFileList(" ")));
        }

        [Fact]
        public void TraverseFolderAndBackUp()
        {
            // Seeds the listing and current folder that TraverseFolder and BackUp work from.
            vm.FileList = vm.GetFileList(" ");
            vm.LabelDir = "/";

            vm.TraverseFolder("sub");
            Assert.Equal("/sub/", vm.LabelDir);
            Assert.Equal("c.txt", Names(vm.FileList));

            vm.BackUp.Execute(null);
            Assert.Equal("/", vm.LabelDir);
            Assert.Equal(ReportFolder, Names(vm.FileList));

            // A missing folder gives an empty list rather than an error.
            Assert.Empty(vm.GetFileList("/none/"));
        }

        [Fact]
        public void SplitPathCreatesTheAreaFolders()
        {
            // Six digits split 2/2/2, and nine digits split 2/4/3, as in 11, 0105 and 001.
            Assert.Equal("13\\01\\02", vm.splitPath("130102"));
            string path = vm.splitPath("110105001");
            Assert.Equal("11\\0105\\001", path);

            // Folders are made under 数据下发, and a second call on folders that already exist still
            // returns true.
            Assert.True(vm.CreateAndCheckDirectory(path, false));
            Assert.True(Directory.Exists(ftp.Local("数据下发/11/0105/001")));
            Assert.True(vm.CreateAndCheckDirectory(path, false));
        }

        [Fact]
        public void UploadSizesAndDeletesTheFileInLabelDir()
        {
            vm.LabelDir = "/up/";
            Assert.Equal(10, vm.GetFileSize("x.bin", vm.LabelDir));
            Assert.Equal(0, vm.GetFileSize("missing.bin", vm.LabelDir));

            vm.DeleteFileName(vm.LabelDir + "x.bin", true);
            Assert.False(File.Exists(ftp.Local("数据上报/up/x.bin")));
        }

        [Fact]
        public void GuessFileListStyle()
        {
            // The leading empty line is skipped before the style is judged.
            Assert.Equal(FileListStyle.UnixStyle, vm.GuessFileListStyle(new[] { "", "drwxr-xr-x   2 root root 4096 Dec 10 22:39 sub" }));
            Assert.Equal(FileListStyle.WindowsStyle, vm.GuessFileListStyle(new[] { "12-10-26  10:39PM       <DIR> sub" }));
            Assert.Equal(FileListStyle.Unknown, vm.GuessFileListStyle(new[] { "total 8", "" }));
        }

        [Fact]
        public void UnixRecords()
        {
            var list = vm.GetFileList(" ").ToDictionary(f => f.Name);

            Assert.Equal(Environment.UserName, list["a.txt"].Owner);
            Assert.Equal('-', list["a.txt"].Flags[0]);
            Assert.Equal('d', list["sub"].Flags[0]);
            // Unix times come back as today's date with no time part, although the files were
            // stamped at noon.
            Assert.Equal(DateTime.Today, list["report 2021.xls"].CreateTime);
        }

        [Fact]
        public void WindowsRecords()
        {
            // Logging in as iis is expected to make the server answer with Windows-style listing
            // lines.
            FTPConfig.UserName = "iis";
            try
            {
                var list = vm.GetFileList(" ").ToDictionary(f => f.Name);

                Assert.Equal(ReportFolder, Names(list.Values));
                Assert.Equal("5B", list["a.txt"].fileSize);
                Assert.Equal("2KB", list["report 2021.xls"].fileSize);
                Assert.Equal("1.5MB", list["big.zip"].fileSize);
                Assert.Null(list["sub"].fileSize);
                // Windows-style times are compared in UTC, as local noon today converted to
                // universal time.
                Assert.Equal(DateTime.Today.AddHours(12).ToUniversalTime(), list["a.txt"].CreateTime);
            }
            finally
            {
                // The user name is restored because FTPConfig is static and every other test reads
                // it.
                FTPConfig.UserName = "user";
            }
        }
    }
}
