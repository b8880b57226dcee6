/*
 * Names three directory listing formats, with Unknown as the fallback.
 */
namespace Beldevo.Year_2021_Rep.FtpService
{
    public enum FileListStyle
    {
        UnixStyle,
        WindowsStyle,
        Unknown
    }
}
