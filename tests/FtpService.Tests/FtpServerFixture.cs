/*
 * Writes sample files into a random temp folder, starts a Python FTP server over it and points
 * FTPConfig at that server, so the tests share one live server; disposing stops the server and
 * deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Beldevo.Year_2021_Rep.FtpService;

namespace FtpService.Tests
{
    // A real FTP server (ftpserver.py on Debian's pyftpdlib) over a temporary folder, with FTPConfig pointed at it.
    public class FtpServerFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Process server;

        public FtpServerFixture()
        {
            // Sizes are chosen so the Windows-style listing test reads 5B, 2KB (2048 bytes) and
            // 1.5MB (1536 × 1024 = 1,572,864 bytes).
            Write("数据上报/a.txt", 5);
            Write("数据上报/report 2021.xls", 2048);
            Write("数据上报/big.zip", 1536 * 1024);
            Write("数据上报/sub/c.txt", 3);
            Write("数据上报/up/x.bin", 10);
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("\"{0}\" \"{1}\" user secret", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftpserver.py"), Root))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // The server's first output line is taken as its port, so this waits until that line
            // arrives.
            FTPConfig.ServerUrl = "ftp://127.0.0.1:" + server.StandardOutput.ReadLine();
            FTPConfig.UserName = "user";
            FTPConfig.Password = "secret";
        }

        public string Local(string path)
        {
            return Path.Combine(Root, path);
        }

        private void Write(string path, int size)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Local(path)));
            File.WriteAllBytes(Local(path), new byte[size]);
            // Files are stamped at noon today, so tests can compare listing times with today's
            // date or with that noon converted to UTC.
            File.SetLastWriteTime(Local(path), DateTime.Today.AddHours(12));
        }

        public void Dispose()
        {
            server.Kill();
            Directory.Delete(Root, true);
        }
    }
}
