/*
 * Holds the FTP server address and login in static properties shared by the whole process, tests
 * included.
 */
namespace Beldevo.Year_2021_Rep.FtpService
{
    public static class FTPConfig
    {
        /// <summary>
        /// 服务器地址 ftp://host[:port]
        /// </summary>
        public static string ServerUrl { get; set; }
        public static string UserName { get; set; }
        public static string Password { get; set; }
    }
}
