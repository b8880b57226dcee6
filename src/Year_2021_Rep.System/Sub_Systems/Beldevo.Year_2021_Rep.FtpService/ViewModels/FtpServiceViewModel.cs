/*
 * Drives an FTP file browser and transfer screen: bindable properties hold the current remote
 * folder, its parsed listing, the selected entry, a local path and the transfer progress, while
 * command properties tie dialogs and background workers to them. Remote URLs are built from
 * FTPConfig's server address plus one of two fixed root folders, the upload root (picked when an
 * isUpLoad-style flag is true) and the download root; browsing always uses the upload root. LIST
 * replies are parsed into FileStruct records after guessing whether the server answers in Unix or
 * Windows format. Uploads and downloads resume from the length already present on the receiving
 * side, using APPE with a local seek and a download content offset. A self-restarting timer probes
 * the server about every two seconds and rewrites Title and AutoConnet while the connection is
 * down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Input;
using System.Timers;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.Windows;
using Beldevo.Year_2021_Rep.Unity;
using log4net;

namespace Beldevo.Year_2021_Rep.FtpService
{




 
    /// <summary>
    /// Every property setter below calls RaisePropertyChanged from BaseViewModel with its own name,
    /// so bound controls refresh after each assignment.
    /// </summary>
    public class FtpServiceViewModel:BaseViewModel
    {
        /// <summary>
        /// Shared by all instances; the empty-response branch of CheckNetWorkIsConnect is the only
        /// place that writes to it.
        /// </summary>
        private  static ILog log = LogManager.GetLogger(typeof(FtpServiceViewModel));

         /// <summary>
         /// Request slot filled by Connect and then used by DeleteFileName, which sets its method
         /// and sends it; each Connect call replaces the previous request.
         /// </summary>
         FtpWebRequest reqFTP;
         /// <summary>
         /// Starts a one-shot two-second timer; timer_Elapsed restarts it in its finally block, so
         /// the connection check repeats about every two seconds for the life of the instance.
         /// Elapsed runs on a thread-pool thread, so the property changes it makes are raised off
         /// the UI thread.
         /// </summary>
         public FtpServiceViewModel()
        {
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Interval = 2000;
            timer.AutoReset = false;
            timer.Enabled = true;
            timer.Elapsed += timer_Elapsed;
            

        }
        /// <summary>
        /// While the server probe fails, this shows a disconnected title and a reconnecting status,
        /// waits one timer interval, rebuilds the shared request through Connect and probes again;
        /// a successful probe sets a reconnected title, clears the status and leaves the loop. When
        /// the first probe succeeds nothing changes. The loop holds this timer thread until the
        /// server answers, and exceptions inside the inner try, such as a malformed server URL
        /// reaching Connect, just start the next round.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = (System.Timers.Timer)sender;
            try
            {
                while (!CheckNetWorkIsConnect(false))
                {

                    Title = string.Empty;
                    Title = string.Format("已和{0}服务器断开连接", FTPConfig.ServerUrl);
                    AutoConnet = "正在尝试重新连接";
                    // The retry delay reuses the timer's 2000 ms interval.
                    Thread.Sleep((int)timer.Interval);
                    try
                    {
                        string path = FTPConfig.ServerUrl;
                        Connect(path);

                        // Connect sends nothing, so whether the reconnect worked is decided only
                        // by this second probe.
                        if (CheckNetWorkIsConnect(false))
                        {
                            Title = string.Format("重新连接{0}服务器成功", FTPConfig.ServerUrl);
                            AutoConnet = string.Empty;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }


                }
            }
            finally
            {
                // AutoReset is false, so this restart is what schedules the next check, and it
                // runs even when the loop threw.
                timer.Start();
            }
        }

        /// <summary>
        /// Entries of the folder currently shown. List&lt;T&gt; raises no change events of its own,
        /// so the view only refreshes when a new list is assigned through this setter.
        /// </summary>
        public List<FileStruct> FileList
        {
            get { return _fileList; }
            set
            {

                _fileList = value;
                RaisePropertyChanged("FileList");
            }
        }
        private List<FileStruct> _fileList = new List<FileStruct>();
        /// <summary>
        /// Descends into a child of the current folder: with LabelDir "/" and folder "a" the new
        /// LabelDir is "/a/", which is then listed under the upload root. The trailing slash keeps
        /// later appends and BackUp_Command's split working on the same shape.
        /// </summary>
        public void TraverseFolder(string folder)
        {
            FileList.Clear();
            this.LabelDir = LabelDir + folder + "/";
            FileList = GetFileList(LabelDir);
        }

        #region property
        // 目录
   
        public string FilePath
        {

            // Holds a local file chosen by Browse_Command for upload or a local folder chosen by
            // SavePath_Command for download; both workers clear it after a transfer.
            get { return _filePath; }
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// Entry picked in the listing; DownLoad_Command will not start while it is null, and its
        /// Name is appended to LabelDir to form the remote file path.
        /// </summary>
        public FileStruct SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                this._selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }
        private FileStruct _selectedItem;
        private int _upMinimum;
        public int UpMinimum
        {
            get { return _upMinimum; }
            set
            {
                this._upMinimum = value;
                RaisePropertyChanged("UpMinimum");
            }
        }

        private string _filePath;

        public string Title
        {
            get { return _title; }
            set
            {

                _title = value;
                RaisePropertyChanged("Title");
            }

        }
         string _title;

        /// <summary>
        /// Whole-number percentage from 0 to 100 as computed in updateProgress; reset to 0 when the
        /// user answers Yes on a success dialog.
        /// </summary>
        public double UpValue
        {
            get { return _upValue; }
            set
            {
                _upValue = value;
                RaisePropertyChanged("UpValue");
            }
        }
        double _upValue = 0;

        /// <summary>
        /// Same percentage with a trailing percent sign, for example "25%".
        /// </summary>
        public string ProgressLabel
        {
            get { return _progressLabel; }
            set
            {
                _progressLabel = value;
                RaisePropertyChanged("ProgressLabel");
            }
        }
        string _progressLabel;
        /// <summary>
        /// ftp根目录下的目录
        /// </summary>
        public string LabelDir
        {
            // Holds "/" after connecting and grows as "/a/", "/a/b/" while browsing; it is
            // relative to the upload root and is put in front of remote file names for download,
            // delete and size queries.
            get { return _labelDir; }
            set
            {
                _labelDir = value;
                RaisePropertyChanged("LabelDir");
            }
        }


        string _labelDir;
        /// <summary>
        /// 状态
        /// </summary>
        public string AutoConnet
        {
            // Reconnection status written by the timer loop and set back to empty once the server
            // answers again.
            get { return _autoConnet; }
            set
            {
                _autoConnet = value;
                RaisePropertyChanged("AutoConnet");
            }
        }
        string _autoConnet;

        #endregion
        #region 命令
        /// <summary>
        /// Each read of a command property builds a fresh ViewModelCommand around its handler and
        /// stores it in the matching field.
        /// </summary>
        public ICommand ConnectCommand
        {
            get
            {
                return _connectCommand = new ViewModelCommand(new Action(OkCommand));
            }
        }

        public ICommand BrowseCommand
        {
            get
            {

                return _browseCommand = new ViewModelCommand(new Action(Browse_Command));

            }

        }
        public ICommand UpLoadCommand
        {
            get
            {
                return _upLoadCommand = new ViewModelCommand(new Action(UpLoad_Command));
            }
        }
        public ICommand DownLoad
        {
            get
            {
                return _downLoad = new ViewModelCommand(new Action(DownLoad_Command));
            }
        }

        public ICommand SavePath
        {
            get
            {
                return _savePath = new ViewModelCommand(new Action(SavePath_Command));
            }
        }

        public ICommand BackUp
        {
            get
            {
                return _backUp = new ViewModelCommand(new Action(BackUp_Command));

            }
        }

        private ICommand _connectCommand;
        private ICommand _browseCommand;
        private ICommand _upLoadCommand;
        private ICommand _downLoad;
        private ICommand _savePath;
        private ICommand _backUp;
       #endregion
        #region 命令实现细节
         /// <summary>
         /// 返回按钮
         /// </summary>
         private void BackUp_Command()
         {
             // Moves one level up by dropping the last segment: "/a/b/" splits into "", "a", "b",
             // "" and the first length-2 parts rebuild "/a/", which is listed and stored. At "/"
             // the rebuilt path is empty, so the upload root itself is listed and LabelDir stays
             // "/".
             if ( string.IsNullOrWhiteSpace(this.LabelDir) == false)
             {
                 string[] dirArry=LabelDir.Split(new char[]{'/'});
             
                 string tempDir=string.Empty;
                 for (int i = 0; i < dirArry.Length-2;i++ )
                 {
                     tempDir=tempDir+dirArry[i]+"/";

                 }
                 FileList.Clear();
                FileList=GetFileList(tempDir);

                // Keeps LabelDir from becoming empty, which would make UpLoad_Command refuse to
                // run.
                if (string.IsNullOrWhiteSpace(tempDir)==false)
                 {
                     this.LabelDir = tempDir;
                 }

               


             }


         }

         /// <summary>
         /// Prepares the shared request with binary mode and the configured credentials without
         /// sending anything, so it does not test reachability; errors here come only from building
         /// the URI or the request.
         /// </summary>
         public void Connect(string path)
         {
           
                reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(path));

                reqFTP.UseBinary = true;
                reqFTP.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);

          

           
        }

         /// <summary>
         /// FilePath takes SelectedPath whichever button closes the dialog; with nothing chosen it
         /// is empty, which DownLoad_Command then rejects.
         /// </summary>
         private void SavePath_Command()
         {

             FolderBrowserDialog path = new FolderBrowserDialog();
             path.ShowDialog();
             FilePath = path.SelectedPath;


         }

        #endregion

        #region method
         /// <summary>
         /// Probes the server with a LIST on the configured root and a one-second timeout,
         /// returning false on any WebException such as a refused connection, a timeout or a
         /// rejected login. A message box appears only for connect failures and only when
         /// isShowMessage is true; the timer passes false so it never raises dialogs. Exceptions
         /// other than WebException, for example from a malformed server URL, reach the caller.
         /// </summary>
         public bool CheckNetWorkIsConnect(bool isShowMessage = true)
         {

             bool state = true;
             try
             {
                 var ftpRequest = (FtpWebRequest)FtpWebRequest.Create(FTPConfig.ServerUrl);
                 ftpRequest.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                 ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                 ftpRequest.Timeout = 1000;
                 //Get Response
                 var response = (FtpWebResponse)ftpRequest.GetResponse();

                 if (response == null)
                 {
                     log.Error("服务器未响应...");
                 }

                 //Dispose Response
                 response.Close();

             }
             catch (WebException ex)
             {
                 if (ex.Status == WebExceptionStatus.ConnectFailure && isShowMessage)
                 {
                     System.Windows.MessageBox.Show(ex.Message);

                 }
                 state = false;

             }
             return state;
         }


      
         /// <summary>
         /// 判断目录是否存在
         /// </summary>
         /// <param name="filePath"></param>
         /// <returns></returns>
       public    bool    CreateAndCheckDirectory(string filePath,bool isUpLoad)
       {

           // Makes sure every level of a backslash-separated path exists below one of the two
           // fixed roots, working from the root down. For "a\b" with isUpLoad true it checks the
           // upload root, then root/a/, then root/a/b/, creating each level that cannot be listed.
           // It returns false as soon as one creation fails, leaving levels already made in place,
           // and true when the last level exists or was created.
           bool isExist=false;
           string temp = "";
           Uri url=new Uri(FTPConfig.ServerUrl+"/");
           string tempPath=string.Empty;
           if (isUpLoad)
           {
                tempPath=filePath.Insert(0,"数据上报\\");
           }
           else
           {
               tempPath=filePath.Insert(0, "数据下发\\");
           }


           string[] str = tempPath.Split(new char[] { '\\' });
           for (int i = 0; i < str.Length; i++)
           {
               // Each pass extends the cumulative path by one segment, turning backslashes into
               // URL slashes.
               temp = temp + str[i]+"/";
            
                url = new Uri(FTPConfig.ServerUrl+"/"+temp);

                if (DirectoryIsExist(url,FTPConfig.UserName,FTPConfig.Password)==false)
                {
                    bool state=CreateDirectory(url, FTPConfig.UserName, FTPConfig.Password);
                    if( state)
                    {

                        isExist = true;
                    }
                    else
                    {
                        
                        isExist = false;
                        return false;
                      
                    }

                }
                else
                {
                    isExist = true;
                }

               

           }

           return isExist;
       }


         /// <summary>
         /// ftp上创建目录
         /// </summary>
         /// <param name="ftpServerIP"></param>
         /// <param name="UserName"></param>
         /// <param name="PassWord"></param>
         /// <returns></returns>
         public    bool CreateDirectory(Uri ftpServerIP,string UserName, string PassWord)
         {
             // Sends MKD for the given URI without a proxy or a kept-alive connection; any error
             // reply or network exception becomes false, so callers cannot tell why it failed.
             try
             {
                 FtpWebRequest reqFtp = (FtpWebRequest)WebRequest.Create(ftpServerIP);                //创建request请求
                 reqFtp.Credentials = new NetworkCredential(UserName, PassWord);                   //FTP的用户名、密码
                 reqFtp.Proxy = null;                                                              //不使用代理
                 reqFtp.KeepAlive = false;                                                         //是否使用长链接
                 reqFtp.Method = WebRequestMethods.Ftp.MakeDirectory;                              //请求模式为：创建目录
                 reqFtp.UseBinary = true;
                 FtpWebResponse response = reqFtp.GetResponse() as FtpWebResponse;               //返回响应，并创建FTP目录
                 response.Close();                                                               //关闭响应
                 reqFtp.Abort();                                                       //释放线程
                 return true;
             }
             catch (Exception)
             {
                 return false;
             }
         }


         /// <summary>
         /// 判断FTP Directory是否已经存在
         /// </summary>
         /// <param name="pFtpServerIP">需要判断的是否存在的Directory</param>
         /// <param name="pFtpUserID">FTP用户名</param>
         /// <param name="pFtpPW">FTP用户密码</param>
         /// <returns>true已经存在</returns>
         public    bool DirectoryIsExist(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
         {
             // Treats a directory as present when a detailed listing of it succeeds; GetFileList
             // returns null only from its catch, so any listing error, not just a missing path,
             // counts as absent.
             String[] dirString = GetFileList(pFtpServerIP, pFtpUserID, pFtpPW);
             if (dirString == null)
                 return false;
             return true;
         }
         /// <summary>
         /// 获取FTP服务器上文件列表
         /// </summary>
         /// <param name="pFtpServerIP"></param>
         /// <param name="pFtpUserID"></param>
         /// <param name="pFtpPW"></param>
         /// <returns></returns>
         public string[] GetFileList(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
         {
             // Reads the LIST reply line by line and rejoins it with newlines before splitting, so
             // the array ends with an empty element: lines "a" and "b" give "a", "b", "". An empty
             // listing gives a single empty string rather than null; null comes back only when an
             // exception occurs.
             StringBuilder result = new StringBuilder();
             FtpWebRequest ftp;
             try
             {
                 ftp = (FtpWebRequest)FtpWebRequest.Create(pFtpServerIP);
                 ftp.UseBinary = true;
                 ftp.KeepAlive = false;
                 ftp.Credentials = new NetworkCredential(pFtpUserID, pFtpPW);
                 ftp.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                 WebResponse response = ftp.GetResponse();
                 StreamReader reader = new StreamReader(response.GetResponseStream());
                 string line = reader.ReadLine();
                 while (line != null)
                 {
                     result.Append(line);
                     result.Append("\n");
                     line = reader.ReadLine();
                 }

                 reader.Close();
                 response.Close();
                 return result.ToString().Split('\n');
             }
             catch (Exception)
             {
                 return null;
             }
         }

         /// <summary>
         /// 获取FTP列表
         /// </summary>
         /// <param name="srcpath"></param>
         /// <returns></returns>
         public List<FileStruct> GetFileList(string srcpath)
         {
             // Lists a folder below the upload root: the URL is the server, the upload root and
             // then srcpath exactly as given, trimmed at both ends, so the single space OkCommand
             // passes disappears and the root itself is listed. Any failure, including a line the
             // parsers cannot handle, returns an empty list after closing the response if one was
             // obtained.
             List<FileStruct> result = new List<FileStruct>();

             FtpWebRequest ftp;
             WebResponse response=null;
             string url = string.Format("{0}/数据上报/{1}", FTPConfig.ServerUrl, srcpath).Trim();

              
                 try
                 {
                     ftp = (FtpWebRequest)FtpWebRequest.Create(url);
                     ftp.UseBinary = true;
                     ftp.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                     ftp.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                      response = ftp.GetResponse();
                     result = ListFilesAndDirectories((FtpWebResponse)response).ToList();
                     response.Close();
                  
                 }

                 catch
                 {
                     if (response != null)
                     {
                         response.Close();
                     }
                 }

            
             return result;
         }
         /// <summary>
        /// 在一个FTP Response内返回文件结构体数组
        /// </summary>
        /// <param name="Response">FTP响应流</param>
        /// <returns></returns>
         public FileStruct[] ListFilesAndDirectories(FtpWebResponse Response)
         {
             // Reads the whole response as text with Encoding.Default unless a byte order mark
             // names another encoding, then hands it to GetList.
             StreamReader stream = new StreamReader(Response.GetResponseStream(), Encoding.Default, true);
             string datastring = stream.ReadToEnd();
             FileStruct[] list = GetList(datastring);
             return list;
         }
         /// <summary>
         /// 在一个字符串内返回文件结构体数组
         /// </summary>
         /// <param name="datastring">FTP方法ListDirectoryDetail的返回值</param>
         /// <returns></returns>
         private FileStruct[] GetList(string datastring)
         {
             // Splits the text on newlines, picks one format for the whole listing from the first
             // line that looks like either format, then parses every non-empty line with it. When
             // no format is recognised the result is empty, and entries named "." and ".." are
             // dropped. A line that a parser cannot handle throws out of here, which makes
             // GetFileList(string) return an empty list for the whole folder.
             List<FileStruct> myListArray = new List<FileStruct>();
             string[] dataRecords = datastring.Split('\n');
             FileListStyle directoryListStyle = GuessFileListStyle(dataRecords);
             foreach (string s in dataRecords)
             {
                 if (directoryListStyle != FileListStyle.Unknown && s != "")
                 {
                     FileStruct f = new FileStruct();
                     f.Name = "..";
                     switch (directoryListStyle)
                     {
                         case FileListStyle.UnixStyle:
                             f = ParseFileStructFromUnixStyleRecord(s);
                             break;
                         case FileListStyle.WindowsStyle:
                             f = ParseFileStructFromWindowsStyleRecord(s);
                             break;
                     }

                     if (f.Name != "." && f.Name != "..")
                     {
                         myListArray.Add(f);
                     }
                 }
             }
             return myListArray.ToArray();
         }


            #region 文件上传

         /// <summary>
         /// Resumes an upload: it asks the server for the size of the same file name under the
         /// target folder, seeks the local file past that many bytes and sends the rest with APPE,
         /// so the server adds it to what it already has. Local 10000 bytes against 4096 on the
         /// server sends 5904 bytes in 2048-byte reads. A missing server file reads as size 0, so
         /// the whole file is sent. Transfer errors are rethrown; otherwise the result is true.
         /// </summary>
         public bool FtpUploadBroken(string localFullPath, string remoteFilepath, Action<long, long> updateProgress, bool isUpLoad = true)
         {
             if (remoteFilepath == null)
                 remoteFilepath = "";
             string fileName = string.Empty;
             bool isupSuccess = true;
             FileInfo finfo = new FileInfo(localFullPath);
             long allbye = finfo.Length;
             fileName = finfo.Name;
             long startfilesize = GetFileSize(fileName, remoteFilepath, isUpLoad);//判断服务器已经存在的文件大小
             // The server copy is already as long as the local file or longer, so nothing is sent
             // and false tells the caller no upload happened.
             if (startfilesize >= allbye)
             {

                 return false;

             }
             else
             {
                 long startbye = startfilesize;

                 if (updateProgress != null)
                 {


                     // This first report runs on the calling thread; the per-chunk reports below
                     // go through the WPF dispatcher.
                     updateProgress(allbye, startbye);


                 }
                 string tempRemoteDir = "";
                 string tempFtpPath = "";
                 // Backslash-separated folders become URL segments: "a\b" turns into "a/b/" before
                 // the root and file name are added.
                 string[] strs = remoteFilepath.Split(new char[] { '\\' });
                 for (int i = 0; i < strs.Length; i++)
                 {
                     tempRemoteDir = tempRemoteDir + strs[i] + "/";

                 }

                 if (isUpLoad)
                 {
                     tempFtpPath = FTPConfig.ServerUrl + "/数据上报/" + tempRemoteDir + fileName;
                 }
                 else
                 {
                     tempFtpPath = FTPConfig.ServerUrl + "/数据下发/" + tempRemoteDir + fileName;
                 }


                 FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(tempFtpPath));

                 reqFTP.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                 reqFTP.KeepAlive = false;
                 reqFTP.Method = WebRequestMethods.Ftp.AppendFile;
                 reqFTP.UseBinary = true;
                 reqFTP.ContentLength = finfo.Length;

                 int buffLength = 2048;//缓冲大小设置为2kB
                 byte[] buff = new byte[buffLength];

                 // 打开一个文件流(System.IO.FileStream) 去读上传的文件
                 FileStream fs = finfo.OpenRead();
                 Stream strm = null;
                 try
                 {
                     //把上传的文件写入流
                     strm = reqFTP.GetRequestStream();
                     // Seeking to the server's length makes only the missing tail go out, and APPE
                     // adds it to the end of the remote file.
                     fs.Seek(startbye, System.IO.SeekOrigin.Begin);//跳转指定字节处开始上传
                     int contentLen = fs.Read(buff, 0, buffLength);

                     //告诉进度条总共上传了多少字节
                     while (contentLen != 0)
                     {
                         strm.Write(buff, 0, contentLen);
                         // startbye tracks the absolute offset, so progress covers the whole file:
                         // after the first 2048-byte chunk from 4096 it reports 6144 of 10000,
                         // shown as 61%.
                         startbye = startbye + contentLen;

                         contentLen = fs.Read(buff, 0, buffLength);


                         if (updateProgress != null)
                         {

                             // Dispatcher.Invoke blocks this worker until the UI thread has
                             // applied the progress, once per chunk.
                             System.Windows.Application.Current.Dispatcher.Invoke(
                                 new MethodInvoker(delegate()
                                 {
                                     updateProgress(allbye, startbye);

                                 }));
                         }

                     }
                     //关闭两个流
                     strm.Close();
                     fs.Close();
                 }
                 catch
                 {
                     isupSuccess = false;

                     // The exception leaves the method after the finally block below has closed
                     // both streams.
                     throw;
                 }
                 finally
                 {
                     // On the normal path both streams are already closed; Stream.Close may be
                     // called more than once.
                     if (fs != null)
                     {


                         fs.Close();

                     }
                     if (strm != null)
                     {


                         strm.Close();
                     }
                 }
             }

            

             return isupSuccess;

         }

            #endregion



         #region 文件下载
         /// <summary>
         /// Resumes a download into localFileName: the file is opened for appending, and both
         /// requests carry ContentOffset = size so the server starts sending at that byte. A SIZE
         /// request supplies the total for progress, then RETR streams the rest in 2048-byte reads.
         /// Local 3000 bytes against 8000 on the server appends 5000 bytes and first reports 3000
         /// of 8000, shown as 38%. Any exception returns false; the local file is closed and a full
         /// garbage collection runs in every case.
         /// </summary>
         public  bool FtpBrokenDownload(string remoteFileName, string localFileName, bool ifCredential, long size, Action<long, long> updateProgress = null,bool isShangBaoRecord=true)
         {

             FtpWebRequest reqSize;
             FtpWebRequest request;

             Stream ftpStream = null;
             FtpWebResponse response = null;
             FileStream file = null;

             try
             {
                 // FileMode.Append creates the file when absent and puts writes at its end, which
                 // lines up with the offset passed in size.
                 file = new FileStream(localFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);//获取本地文件类
                 if (FTPConfig.ServerUrl == null || FTPConfig.ServerUrl.Trim().Length == 0)
                 {

                     throw new Exception("ftp下载目标服务器地址未设置！");


                 }

                 Uri uri = null;

                 // isShangBaoRecord picks which of the two fixed roots holds remoteFileName;
                 // bWorker_DoWork leaves the default, the upload root it browses.
                 if (isShangBaoRecord)
                 {

                      uri = new Uri(FTPConfig.ServerUrl + "/" + "数据上报" + "/" + remoteFileName);  //ftp文件下载地址

                 }
                 else
                 {
                      uri = new Uri(FTPConfig.ServerUrl + "/" + "数据下发" + "/" + remoteFileName);  //ftp文件下载地址

                 }




                 reqSize = (FtpWebRequest)FtpWebRequest.Create(uri);
                 reqSize.UseBinary = true;
                 reqSize.ContentOffset = size;

                 request = (FtpWebRequest)FtpWebRequest.Create(uri);
                 request.UseBinary = true;
                 request.KeepAlive = true;
                 request.ContentOffset = size;
                  // Five-second limits apply to each read on the data stream and to waiting for
                  // the server's reply.
                  request.ReadWriteTimeout=5000;
                 request.Timeout=5000;



                 //如果需要身份验证
                 if (ifCredential)
                 {
                     reqSize.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                     request.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);

                 }




                 // 这条语句为使用SIZE命令（SIZE 属性用于获得文件长度，与LASTMOFIDFIED属性相反）
                 reqSize.Method = WebRequestMethods.Ftp.GetFileSize;

                 FtpWebResponse responseFileSize = (FtpWebResponse)reqSize.GetResponse(); //这里的响应为响应SIZE命令。
                 // totalBytes is the remote length reported by SIZE and is used only for progress
                 // reporting.
                 long totalBytes = responseFileSize.ContentLength; //SIZE命令返回的结果是字节数类型的数据，而不是文件修改的日期和时间 

                 responseFileSize.Close();

                 request.Method = WebRequestMethods.Ftp.DownloadFile;
                 response = (FtpWebResponse)request.GetResponse();
                 ftpStream = response.GetResponseStream();//FTP下载文件的输出数据流

                 if (updateProgress != null)
                 {


                     updateProgress(totalBytes, size);


                 }



                 long totalDownloadedByte = size;
                 int bufferSize = 2048;
                 byte[] buffer = new byte[bufferSize];
                 int readCount = ftpStream.Read(buffer, 0, bufferSize);
                 while (readCount > 0)
                 {
                     // The counter starts at size, so progress covers the whole file and not only
                     // the bytes fetched in this session.
                     totalDownloadedByte = readCount + totalDownloadedByte;
                     file.Write(buffer, 0, readCount);

                     if (updateProgress != null)
                     {

                         System.Windows.Application.Current.Dispatcher.Invoke(
                             new MethodInvoker(delegate()
                             {
                                 updateProgress(totalBytes, totalDownloadedByte);
                                
                             }));
                     }


                     readCount = ftpStream.Read(buffer, 0, bufferSize);
                 }

                 ftpStream.Close();
                 file.Close();
                 response.Close();
                 return true;
             }
             catch (Exception)
             {
                 return false;
             }
             finally
             {
                 if (file != null)
                 {
                     file.Close();


                 }

                 // Forces a full blocking collection after every download attempt, successful or
                 // not.
                 GC.Collect(2);



             }
         }
         #endregion

         #region 下载文件大小


         /// <summary>
         /// 获取FTP文件大小
         /// </summary>
         /// <param name="filename">本地文件路径</param>      
         /// <param name="remoteFilepath">ftp目录下子目录</param>
         /// <param name="isUpLoad">数据上报或数据下发目录</param>
         /// <returns></returns>
         public long GetFileSize(string filename, string remoteFilepath, bool isUpLoad = true)
         {
             // Only the name part of filename is used; the URL is the server, the root chosen by
             // isUpLoad, then remoteFilepath and the name, or just the name when remoteFilepath is
             // empty. For "a/b" and "x.txt" under the upload root it asks for root/a/b/x.txt.
             // Every failure, a missing file included, returns 0, so 0 cannot be told apart from
             // an empty remote file; FtpUploadBroken uses that 0 to start from the first byte.
             long fileSize = 0;
             try
             {
                 FileInfo fileInf = new FileInfo(filename);
                 var str = FTPConfig.ServerUrl + (isUpLoad ? "/数据上报/" : "/数据下发/");
                 if (remoteFilepath.Length == 0)
                 {
                     str = str + fileInf.Name;

                 }
                 else
                 {
                     str = str + remoteFilepath + "/" + fileInf.Name;
                 }

                 FtpWebRequest reqFTP;
                 reqFTP = (FtpWebRequest)FtpWebRequest.Create(str);
                 reqFTP.KeepAlive = false;
                 reqFTP.UseBinary = true;
                 reqFTP.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                 reqFTP.Method = WebRequestMethods.Ftp.GetFileSize;
                 FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                 fileSize = response.ContentLength;
                 return fileSize;
             }
             catch (Exception)
             {
                 return 0;
             }
         }


         /// <summary>
         /// 获取FTP文件大小
         /// </summary>
         ///<param name="remoteFilepath">待查文件路径</param>
         /// <returns></returns>
         public long GetFileSize(string remoteFilepath)
         {
             // The path is appended straight to the server address with no fixed root; the result
             // is the SIZE reply length, or 0 on any failure.
             long fileSize = 0;
             try
             {
               
                 string str = FTPConfig.ServerUrl + "/" + remoteFilepath;
                 FtpWebRequest reqFTP;
                 reqFTP = (FtpWebRequest)FtpWebRequest.Create(str);
                 reqFTP.KeepAlive = false;
                 reqFTP.UseBinary = true;
                 reqFTP.Credentials = new NetworkCredential(FTPConfig.UserName, FTPConfig.Password);
                 reqFTP.Method = WebRequestMethods.Ftp.GetFileSize;
                 FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                 fileSize = response.ContentLength;
                 return fileSize;
             }
             catch (Exception)
             {
                 return 0;
             }
         }


         #endregion


         #region Local Method
         // LocalMethod


         //This function takes a string as input and returns the file listing linked
         //to a FileStruct.
         private FileStruct ParseFileStructFromWindowsStyleRecord(string Record)
         {
             /*Assuming the record style as
              *FileName [Date] [Time] [<DIR>] [Size]
              * dd-mm-yy  hh:mmAM [Size] FileName
              * 
              * You could find the rough explanation of the parsing logic at:
              * http://www.codeproject.com/KB/IP/FtpClient.aspx
              * 
              * But still this won't work for all cases as FTP File Listing don't 
              * provide the standards way of Listing File Records
              * */

             FileStruct f = new FileStruct();
             // Parses a DOS-style LIST line: a fixed 8-character date, a 7-character time such as
             // 07:04PM, then either <DIR> or a byte count, then the name. Date and time are read
             // with en-US rules and converted to UTC. Sizes become text with at most two decimals:
             // 1536 gives 1.5KB, 5242880 gives 5MB, 2147483648 gives "2 GB" with a space, and 500
             // gives 500B. Lines shorter than these fixed widths make Substring throw.
             String processstr = "";
             String dateStr = "";
             String timeStr = "";
             String sizeStr = "";
             /*
              *Processing DateTime Info
              *By going through a few listing I found that all of them have fixed format of
              *Date [space] Time [space] [either <DIR> or Size of File]
              * */

             //Get the Date String
             processstr = Record.Trim();
             dateStr = processstr.Substring(0, 8);
             processstr = (processstr.Substring(8, processstr.Length - 8)).Trim();

             //Get the Time String
             timeStr = processstr.Substring(0, 7);
             processstr = (processstr.Substring(7, processstr.Length - 7)).Trim();

             //Processing More DateTime Info
             //MM-dd-yy HH:mmtt
             DateTimeFormatInfo myDateTimeFormat = new CultureInfo("en-US", false).DateTimeFormat;
             myDateTimeFormat.ShortTimePattern = "t";
             f.CreateTime = DateTime.Parse(dateStr + " " + timeStr, myDateTimeFormat).ToUniversalTime();

             // <DIR> entries carry no byte count, so sizeStr stays empty and no size text is set
             // for them.
             if (processstr.Substring(0, 5) == "<DIR>")
             {
                 f.IsDirectory = true;
                 processstr = (processstr.Substring(5, processstr.Length - 5)).Trim();
             }
             else
             {
                 string[] strs = processstr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                 sizeStr = strs[0];
                 // Once the size text is removed, the trimmed remainder is kept as the name, inner
                 // spaces included.
                 processstr = (processstr.Replace(sizeStr, "")).Trim();
                 f.IsDirectory = false;
             }

             if (!string.IsNullOrWhiteSpace(sizeStr))
             {
                 long kb = 1024;
                 long mb = kb * 1024;
                 long gb = mb * 1024;

                 if (Convert.ToInt64(sizeStr) >= gb)
                 {
                     f.fileSize = string.Format("{0} GB", Math.Round(((Convert.ToDouble(sizeStr) / gb)), 2));
                 }
                 else if (Convert.ToInt64(sizeStr) >= mb)
                 {
                     f.fileSize = string.Format("{0}MB", Math.Round((Convert.ToDouble(sizeStr) / mb), 2));
                 }

                 else if (Convert.ToInt64(sizeStr) >= kb)
                 {
                     f.fileSize = string.Format("{0}KB", Math.Round((Convert.ToDouble(sizeStr) / kb), 2));
                 }
                 else
                 {
                     f.fileSize = string.Format("{0}B", sizeStr);

                 }

             }

             f.Name = processstr;
             return f;
         }



         /// <summary>
         /// Parses an ls -l style line: the first 10 characters are permission flags, and a leading
         /// d marks a directory. The link count, owner, group and size fields are then cut off in
         /// turn; link count and size are discarded, so Unix entries get no size text. The rest
         /// starts with month and day, then a time or a year, and the date is cut at the first
         /// space from index 8, which lies past month and day. Everything after it, including any "
         /// -&gt; target" of a link, becomes the name.
         /// </summary>
         private FileStruct ParseFileStructFromUnixStyleRecord(string Record)		//Porcessing UnixFileListFormat Listing
         {
             /* Assuming a Record Format as below
              -rw-r--r--      1 ftp      wheel         406 Aug 31 19:04 genkernel-3.3.2.tgz
              drwxrwxrwx      1 ftp      wheel           0 Dec 23  2004 pub
              lrwxrwxrwx      1 ftp      wheel           8 Jan 17  2001 gentoo -> /gentoo
              */
             FileStruct f = new FileStruct();
             String processstr = Record.Trim();
             f.Flags = processstr.Substring(0, 10);
             f.IsDirectory = (f.Flags[0] == 'd');
             // Substring(11) skips the flags and the one character after them; the trim removes
             // the remaining padding before the link count.
             processstr = (processstr.Substring(11)).Trim();
             _cutSubstringFromStringWithTrim(ref processstr, ' ', 0);	//skip one part
             f.Owner = _cutSubstringFromStringWithTrim(ref processstr, ' ', 0);
             f.Group = _cutSubstringFromStringWithTrim(ref processstr, ' ', 0);
             _cutSubstringFromStringWithTrim(ref processstr, ' ', 0);	//skip one part
             string[] strs = processstr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
             // strs[2] is the third token after the size, that is, the time or year following
             // month and day.
             string dateStr = strs[2];
             if (dateStr.IndexOf(":") >= 0)
             {
                 // A time means the entry is dated in the current year, so "Mmm dd hh:mm name"
                 // becomes "Mmm dd yyyy name" and the time of day is lost.
                 processstr = processstr.Replace(dateStr, DateTime.Now.Year.ToString());
             }
             f.CreateTime = DateTime.Parse(_cutSubstringFromStringWithTrim(ref processstr, ' ', 8));
             f.Name = processstr;	//Rest is name
             return f;
         }

         /// <summary>
         /// Returns the text before the first c at or after startIndex and leaves s holding the
         /// trimmed rest, so repeated calls step through fields even when several spaces separate
         /// them: "1 ftp  wheel" yields "1" and leaves "ftp  wheel". With no c found, IndexOf gives
         /// -1 and Substring throws ArgumentOutOfRangeException.
         /// </summary>
         string _cutSubstringFromStringWithTrim(ref string s, char c, int startIndex)
         {
             int pos1 = s.IndexOf(c, startIndex);
             string retString = s.Substring(0, pos1);
             s = (s.Substring(pos1)).Trim();
             return retString;
         }

         /// <summary>
         /// 判断FTP列表格式
         /// </summary>
         /// <param name="recordList"></param>
         /// <returns></returns>
         public FileListStyle GuessFileListStyle(string[] recordList)
         {
             // Checks records in order and returns on the first that fits either shape: ten
             // permission characters such as drwxr-xr-x give UnixStyle, and eight characters
             // shaped like dd-dd-dd give WindowsStyle, each pattern filling its whole slice. Lines
             // such as a leading total count, or links starting with l, match neither and are
             // skipped, though they are still parsed once another line sets the style. Unknown
             // comes back only when no line fits.
             foreach (string s in recordList)
             {
                 if (s.Length > 10
                    && Regex.IsMatch(s.Substring(0, 10), "(-|d)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)"))
                 {
                     return FileListStyle.UnixStyle;
                 }
                 else if (s.Length > 8
                    && Regex.IsMatch(s.Substring(0, 8), "[0-9][0-9]-[0-9][0-9]-[0-9][0-9]"))
                 {
                     return FileListStyle.WindowsStyle;
                 }
             }
             return FileListStyle.Unknown;
         }
        #region 删除操作
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filename"></param>
        public void DeleteFileName(string filename,bool isShuJuReported)
        {
            // Deletes one file below the root chosen by isShuJuReported, through the shared
            // request that Connect prepares; KeepAlive is turned off so the connection closes
            // after the reply. Any error is shown in a message box and is not rethrown.
            try
            {

                string path = null;
                if (isShuJuReported)
                {

                    path = FTPConfig.ServerUrl + "/" + "数据上报" + "/" + filename;
                }
                else
                {
                   path = FTPConfig.ServerUrl + "/" + "数据下发" + "/" + filename;
                }
                Connect(path);
                reqFTP.KeepAlive = false;
                reqFTP.Method = WebRequestMethods.Ftp.DeleteFile;
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();


            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message, "删除错误");
            }
        }


        #endregion


         #region 下载命令
         /// <summary>
         /// Both dialogs return whichever button is pressed, so they only tell the user what is
         /// missing. With an entry selected and a target folder set, the download runs on a
         /// BackgroundWorker so the UI thread stays free while FtpBrokenDownload blocks.
         /// </summary>
         private void DownLoad_Command()
         {

             if (SelectedItem == null)
             {
                 DialogResult result = System.Windows.Forms.MessageBox.Show("请选择一个文件", "是否选择文件", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                 if (result == DialogResult.Yes)
                 {

                     return;
                 }
                 else
                 {

                     return;
                 }
             }

             if (string.IsNullOrWhiteSpace(FilePath))
             {
                 DialogResult result = System.Windows.Forms.MessageBox.Show("请选择保存位置", "是否选择保存路径", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                 if (result == DialogResult.Yes)
                 {

                     return;
                 }
                 else
                 {

                     return;
                 }

             }
             BackgroundWorker bWorker = new BackgroundWorker();
             bWorker.DoWork += new DoWorkEventHandler(bWorker_DoWork);

             bWorker.RunWorkerAsync();


         }


         /// <summary>
         /// Resolves the local target inside the chosen folder, measures what is already there and
         /// resumes from that length, so an earlier partial download continues instead of
         /// restarting. The remote name is LabelDir plus the entry name under the upload root. A
         /// rejected local path skips the transfer and reports failure. Both outcomes clear
         /// FilePath, Yes on the success dialog resets the progress display, and the dialogs are
         /// shown from the worker thread.
         /// </summary>
         private void bWorker_DoWork(object sender, DoWorkEventArgs e)
         {

             string localFileName = GetLocalFilePath(FilePath, SelectedItem.Name);
             bool state = false;
             if (localFileName != null)
             {
                 long size = ReaderFile(localFileName);

                 state = FtpBrokenDownload(LabelDir + SelectedItem.Name, localFileName, true, size, updateProgress);
             }

               if (state)
               {

               DialogResult result= System.Windows.Forms.MessageBox.Show("下载成功", "下载  " + SelectedItem.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
               FilePath=string.Empty;
               if (result == DialogResult.Yes)
               {
                   UpValue = 0;
                   ProgressLabel = string.Empty;
               }

               }
               else
               {
                   System.Windows.Forms.MessageBox.Show("下载失败", "下载" + SelectedItem.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                   FilePath = string.Empty;
               
               }

         }

         /// <summary>
         /// Returns the full path of fileName inside folder, or null when it would land outside
         /// folder or on folder itself. With folder C:\Data, "a.txt" gives C:\Data\a.txt, while
         /// "..\x" resolves to C:\x, fails the prefix test and gives null. The prefix ends with a
         /// separator so C:\Data2 is not taken for a child of C:\Data, and the comparison ignores
         /// case. Paths that make the Path calls throw also give null.
         /// </summary>
         private static string GetLocalFilePath(string folder, string fileName)
         {
             try
             {
                 string basePath = Path.GetFullPath(folder);
                 string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
                 string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
                 if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || fullPath.Length == prefix.Length)
                 {
                     return null;
                 }
                 return fullPath;
             }
             catch (Exception)
             {
                 return null;
             }
         }

         /// <summary>
         /// Returns the current length of a local file, or 0 when it does not exist or cannot be
         /// opened; FileShare.ReadWrite lets it open a file another handle is writing. It supplies
         /// the resume offset for downloads and the local length compared against the server copy
         /// before upload.
         /// </summary>
         public long ReaderFile(string path)
         {
             long leng = 0;
             try
             {
                 if (File.Exists(path))
                 {
                     using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                     {
                         leng = fs.Length;
                         fs.Close();
                         fs.Dispose();
                     }

                 }
             }
             catch (Exception)
             {
                 leng = 0;

             }

             return leng;



         }
         #endregion




         // 拆分地域字符
         public string splitPath(string dqdm)
         {
             // Splits a code string into backslash-separated segments of two characters, except
             // that when the first segment is one of the four listed values the second segment
             // takes four characters. Splitting stops once three or fewer characters remain, and
             // those become the last segment: "440301" gives 44\03\01 and "110101001" gives
             // 11\0101\001. The loop body always runs once, so input shorter than two characters
             // throws.
             string tempPath = string.Empty;
             do
             {

                 if (tempPath == "11\\" || tempPath == "12\\" || tempPath == "31\\" || tempPath == "50\\")
                 {
                     tempPath = tempPath + dqdm.Substring(0, 4) + "\\";
                     dqdm = dqdm.Substring(4);
                 }
                 else
                 {
                     tempPath = tempPath + dqdm.Substring(0, 2) + "\\";
                     dqdm = dqdm.Substring(2);
                 
                 }


             } while (dqdm.Length > 3);

             tempPath = tempPath + dqdm;


             return tempPath;
         }





         //上传
         /// <summary>
         /// 上传命令
         /// </summary>
         private void UpLoad_Command()
         {
             // Requires a current remote folder, which exists once OkCommand has connected; the
             // upload itself runs in worker_DoWork on a BackgroundWorker, so this catch only sees
             // errors from starting the worker.
             try
             {
                 if (string.IsNullOrWhiteSpace(LabelDir))
                 {
                     System.Windows.Forms.MessageBox.Show("请选择一个目录", "选择一个服务器上的目录", MessageBoxButtons.OK, MessageBoxIcon.Information);
                     return;
                 }

                 BackgroundWorker bWorker = new BackgroundWorker();

                 bWorker.DoWork += new DoWorkEventHandler(worker_DoWork);

                 bWorker.RunWorkerAsync();



             }
             catch (Exception ex)
             {

                 System.Windows.Forms.MessageBox.Show(ex.Message);
             }

         }

         //上传线程
         public void worker_DoWork(object sender, DoWorkEventArgs args)
         {

             // Compares the length of the server copy, looked up by file name under LabelDir below
             // the upload root, with the local length. Equal lengths count as already uploaded: on
             // Yes the server file is deleted, the list refreshed and the upload starts from the
             // first byte because the size lookup now returns 0; on No nothing happens. An empty
             // local file with no server copy also counts as equal, since both sizes are 0.
             // Different lengths resume directly. After a transfer FilePath is cleared and the
             // folder is listed again.
             bool isupSuccess = false;

             FileInfo finfo = new FileInfo(FilePath);

             long serverDateLength = GetFileSize(finfo.Name, LabelDir);//上传文件名

             long localDateLength = ReaderFile(FilePath);

             if (serverDateLength == localDateLength)
             {
                 DialogResult dresult = System.Windows.Forms.MessageBox.Show(string.Format("{0}文件已存在，是否覆盖？", FilePath), "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                 if (dresult == DialogResult.Yes)
                 {
                     try
                     {
                         // LabelDir already ends with '/', so this forms the path under the upload
                         // root, for example "/a/" plus "x.txt".
                         DeleteFileName(LabelDir + finfo.Name, true);
                     }
                     catch (IOException)
                     {
                         System.Windows.Forms.MessageBox.Show("删除已存在的文件失败, 文件正在使用", "错误");
                         return;
                     }
                     catch (UnauthorizedAccessException)
                     {
                         System.Windows.Forms.MessageBox.Show("删除已存在的文件失败, 访问被禁止", "错误");
                         return;
                     }
                     // 重新加载ftp目录上数据

                     FileList.Clear();

                     FileList = GetFileList(LabelDir);


                     //上传新文件
                     isupSuccess = this.FtpUploadBroken(FilePath, LabelDir, updateProgress);

                     // 释放窗口内数据
                     this.FilePath = string.Empty;
                     FileList.Clear();
                     FileList = GetFileList(LabelDir);

                 }
                 else
                 {

                     return;
                 }
             }
             else
             {

                 isupSuccess = this.FtpUploadBroken(FilePath, LabelDir, updateProgress);

                 // 释放窗口内数据
                 this.FilePath = string.Empty;
                 FileList.Clear();
                 FileList = GetFileList(LabelDir);



             }

             // A false result here also covers the case where the server already held at least as
             // many bytes as the local file.
             if (isupSuccess)
             {
                 DialogResult result = System.Windows.Forms.MessageBox.Show("上传成功", "上传文件", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                 if (result == DialogResult.Yes)
                 {
                     UpValue = 0;
                     ProgressLabel = string.Empty;
                 }


             }
             else
             {
                 System.Windows.Forms.MessageBox.Show("上传失败", "上传 " + finfo.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                 FilePath = string.Empty;
             }



         }

         /// <summary>
         /// 显示进度 对话框
         /// </summary>
         /// <param name="totalBytes"></param>
         /// <param name="transferredBytes"></param>
         private void updateProgress(long totalBytes, long transferredBytes)
         {
             // Rounds transferred over total to a whole percentage: 1024 of 4096 gives 25 and
             // "25%". The product is taken in long arithmetic before the double division,
             // Math.Round rounds halves to even (37.5 becomes 38, 62.5 becomes 62), and a total of
             // 0 yields NaN or infinity.
             var percent = Math.Round((Convert.ToDouble(transferredBytes * 100) / (totalBytes)), 0);

             this.UpValue = percent;
             this.ProgressLabel = percent + "%";

         }



         #endregion


            #region 选择文件
         //浏览文件目录

         private void Browse_Command()
         {

             // Shows a file picker starting in the special History folder and, only when confirmed
             // with OK, stores the absolute path of the chosen file in FilePath for upload.
             OpenFileDialog browser = new OpenFileDialog();
             browser.Filter = "所有文件|*.*";
             browser.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.History);

             DialogResult result = browser.ShowDialog();
             if (result == DialogResult.OK)
             {

                 this.FilePath = Path.GetFullPath(browser.FileName);
             }
         }
            #endregion




         #endregion
       




        /// <summary>
        /// On a successful probe it shows the connected title, lists the upload root and sets
        /// LabelDir to "/", which enables uploads and gives TraverseFolder and BackUp_Command their
        /// starting point. On failure a dialog asks, and Yes runs the probe again with its
        /// connect-failure message but lists nothing.
        /// </summary>
        private void OkCommand()
        {


           
            if (CheckNetWorkIsConnect())
            {
                Title = string.Format("Ftp:{0} 已连接", FTPConfig.ServerUrl);
                FileList = GetFileList(" ");
                LabelDir = "/";
            }

            else
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("连接失败", "是否地址正确", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    CheckNetWorkIsConnect();
                }

            }



        }


        

    }
}
