using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Core.Utilities
{
    /// <summary>
    /// Lists, downloads and moves files in one FTP folder (the base url) with FtpWebRequest.
    /// </summary>
    public class FtpHelper
    {
        private const int TimeoutMs = 20000;
        private readonly string baseUrl;
        private readonly NetworkCredential credential;

        /// <param name="baseUrl">ftp://host[:port]/folder; a trailing '/' is added.</param>
        public FtpHelper(string baseUrl, string user, string pass)
        {
            this.baseUrl = baseUrl.TrimEnd('/') + "/";
            credential = new NetworkCredential(user, pass);
        }

        /// <summary>
        /// Names (without path) of the files in the folder dir under the base url ("" for the base
        /// folder itself) that end with ext, ignoring case.
        /// </summary>
        public List<string> GetFileList(string dir, string ext)
        {
            var url = string.IsNullOrEmpty(dir) ? baseUrl : baseUrl + dir.Trim('/', '\\') + "/";
            var files = new List<string>();
            var request = CreateRequest(url, WebRequestMethods.Ftp.ListDirectory);
            using (var response = (FtpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var name = line.Trim();
                    name = name.Substring(name.LastIndexOfAny(new[] { '/', '\\' }) + 1);
                    if (name.Length > 0 && name.EndsWith(ext ?? "", StringComparison.OrdinalIgnoreCase))
                        files.Add(name);
                }
            }
            return files;
        }

        /// <summary>
        /// Downloads the file remote of the base folder to localPath, replacing any file there. A
        /// failed transfer leaves no local file and throws.
        /// </summary>
        public bool GetFile(string remote, string localPath)
        {
            var request = CreateRequest(baseUrl + remote, WebRequestMethods.Ftp.DownloadFile);
            try
            {
                using (var response = (FtpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var file = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(file);
                }
            }
            catch
            {
                if (File.Exists(localPath))
                    File.Delete(localPath);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Moves the file name of the base folder into folder, a path from the FTP root
        /// ("complete" and "/complete" are the same).
        /// </summary>
        public void MoveToBackup(string name, string folder)
        {
            var request = CreateRequest(baseUrl + name, WebRequestMethods.Ftp.Rename);
            request.RenameTo = "/" + folder.Trim('/', '\\') + "/" + name;
            using (request.GetResponse())
            {
            }
        }

        private FtpWebRequest CreateRequest(string url, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Credentials = credential;
            request.UsePassive = true;
            request.UseBinary = true;
            request.KeepAlive = false;
            request.Timeout = TimeoutMs;
            request.ReadWriteTimeout = TimeoutMs;
            return request;
        }
    }
}
