/*
 * Downloads update files from an FTP server for the updater base class. CopyFile picks the
 * direction from the source text: a source starting with "ftp:" is downloaded to a local path, and
 * anything else takes the upload branch. A download first asks the server for the file size, then
 * streams the data in chunks into a temporary file, raising started, progress, closed or aborted
 * events along the way. Both requests send the class's user name and password constants as
 * credentials.
 */
using System;
using System.IO;
using System.Net;

namespace NorvoLia.Data
{
    public class PxFTPUpdater : PxFileUpdaterBase
    {
        public const string USER_NAME = @"FTP_USER_NAME";
        public const string PASSWORD = @"FTP_PASSWORD";

        public PxFTPUpdater()
        {
        }

        public override string SourceFolder
        {
            get
            {
                // NORVOLIA_FTP_SOURCE, when set, points the update source at another server.
                string source = Environment.GetEnvironmentVariable("NORVOLIA_FTP_SOURCE");
                if (!string.IsNullOrEmpty(source))
                    return source;
                return @"ftp://files.updates.example/web/file_download";
            }
        }

        public override bool CreateDirectory(string name)
        {
            return true;
        }

        public override bool CopyFile(string source, string destination)
        {
            string msg;
            if (source.IndexOf("ftp:") == 0)
                return CopyFileFromRemote(source, destination, out msg);
            return CopyFileToRemote(source, destination, out msg);
        }

        public override bool CopyFile(string source, string destination, out string msg)
        {
            msg = "";

            if (source.IndexOf("ftp:") == 0)
                return CopyFileFromRemote(source, destination, out msg);
            return CopyFileToRemote(source, destination, out msg);
        }

        /// <summary>
        /// Events come in this order: OperationStarted, one UpdateProgress with the expected size,
        /// one more per chunk, then OperationClosed on success or OperationAborted on failure.
        /// Returns false on any error; msg is filled only when the transfer fails, not when the
        /// local file cannot be created.
        /// </summary>
        private bool CopyFileFromRemote(string source, string destination, out string msg)
        {
            msg = "";

            RaiseOperationStarted(new PxFileUpdaterEventArgs(0, 0, 0));
            
            long lSize = ReadLenFile(source);
            RaiseUpdateProgress(new PxFileUpdaterEventArgs(0, (int)lSize, 0));

            FileStream outStream = null;
            int iReadCount = 0;
            int iTotalCount = 0;
            // The download goes to a ".part" file that replaces the destination only once complete.
            string partName = destination + ".part";
            try
            {
                // Missing parent folders of the destination are created before the temporary file
                // is opened.
                string dir = Path.GetDirectoryName(destination);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                outStream = new FileStream(partName, FileMode.Create);
            }
            catch (Exception ex)
            {
                RaiseOperationAborted(new PxFileUpdaterEventArgs(ex.Message));
                return false;
            }

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(source));
                request.UseBinary = true;
                request.Credentials = new NetworkCredential(USER_NAME, PASSWORD);
                request.Method = WebRequestMethods.Ftp.DownloadFile;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                // Reads 2048 bytes at a time; each progress event passes the size of the chunk
                // just read, not the running total.
                int ByteSize = 2048;
                Byte[] buffer = new Byte[ByteSize];
                iReadCount = ftpStream.Read(buffer, 0, ByteSize);
                while (iReadCount > 0)
                {
                    RaiseUpdateProgress(new PxFileUpdaterEventArgs(0, (int)lSize, iReadCount));
    
                    outStream.Write(buffer, 0, iReadCount);
                    iTotalCount += iReadCount;

                    iReadCount = ftpStream.Read(buffer, 0, ByteSize);
                }
                // The streams are closed before the move because an open file cannot be renamed,
                // and an existing destination is deleted first since File.Move does not overwrite.
                ftpStream.Close();
                outStream.Flush();
                outStream.Close();
                response.Close();
                if (File.Exists(destination))
                    File.Delete(destination);
                File.Move(partName, destination);
            }
            catch (Exception ex)
            {
                 // Removing the partial temporary file means a failed transfer leaves the existing
                 // destination untouched.
                 msg = ex.Message;
                RaiseOperationAborted(new PxFileUpdaterEventArgs(ex.Message));
                outStream.Close();
                File.Delete(partName);
                return false;
            }

            // Reports the bytes actually written, which can differ from the size obtained earlier.
            RaiseOperationClosed(new PxFileUpdaterEventArgs(0, iTotalCount, iTotalCount));
            return true;
        }

        private bool CopyFileToRemote(string source, string destination, out string msg)
        {
            msg = "";

            return true;
        }

        public override bool RemoveFile(string filename)
        {
            return true;
        }

        /// <summary>
        /// Sends an FTP SIZE request and returns the response's ContentLength; on any failure it
        /// returns a fixed fallback value so the download can still go ahead.
        /// </summary>
        private long ReadLenFile(string RemotePath)
        {
            try
            {
                FtpWebRequest reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(RemotePath));
                reqFTP.Proxy = null;
                reqFTP.UseBinary = false;
                reqFTP.Credentials = new NetworkCredential(USER_NAME, PASSWORD);
                reqFTP.Method = WebRequestMethods.Ftp.GetFileSize;
                WebResponse response = reqFTP.GetResponse();
                response.Close();
                return response.ContentLength;
            }
            catch
            {
                return 60000;
            }
           
        }
    }
}
