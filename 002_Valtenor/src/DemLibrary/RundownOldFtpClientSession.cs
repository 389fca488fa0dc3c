using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;

namespace Valtenor.DemLibrary
{
	/// <summary>
	/// An FTP session of RundownOldFtpClient. FtpWebRequest opens a request per command, so the
	/// session only keeps the server address, the current directory and the transfer mode.
	/// </summary>
	public class RundownOldFtpClientSession : IFtpClientSession
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly TimeSpan timeout = TimeSpan.FromSeconds(60);

		private readonly Uri serverUri;
		private string currentDirectory = string.Empty;
		private bool binaryMode = true;
		private bool closed;

		public RundownOldFtpClientSession(string remoteHost, string remoteDir)
		{
			serverUri = remoteHost.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase)
				? new Uri(remoteHost)
				: new Uri("ftp://" + remoteHost + "/");
			ChangeDirectory(remoteDir);
		}

		/// <summary>
		/// A directory starting with '/' is taken from the server root, any other relative to the
		/// current directory.
		/// </summary>
		public void ChangeDirectory(string remoteDir)
		{
			CheckOpen();
			if (string.IsNullOrEmpty(remoteDir))
			{
				return;
			}

			string dir = remoteDir.Trim('/');
			currentDirectory = remoteDir.StartsWith("/", StringComparison.Ordinal) || currentDirectory.Length == 0
				? dir
				: currentDirectory + "/" + dir;
		}

		public void Close()
		{
			closed = true;
		}

		public void DownloadFile(string remoteFileName, string localFileName)
		{
			CheckOpen();
			FtpWebRequest request = CreateRequest(remoteFileName, WebRequestMethods.Ftp.DownloadFile);
			log.DebugFormat(CultureInfo.InvariantCulture, "FTP download '{0}' to '{1}'", request.RequestUri, localFileName);

			using (var response = (FtpWebResponse)request.GetResponse())
			using (Stream responseStream = response.GetResponseStream())
			using (Stream fileStream = File.Create(localFileName))
			{
				responseStream.CopyTo(fileStream);
			}
		}

		/// <summary>
		/// Lists the current directory and keeps the names matching filter, where '*' stands for
		/// any text and '?' for one character; a null or empty filter keeps every name.
		/// </summary>
		public string[] GetFileList(string filter)
		{
			CheckOpen();
			FtpWebRequest request = CreateRequest(string.Empty, WebRequestMethods.Ftp.ListDirectory);

			Regex filterRegex = string.IsNullOrEmpty(filter)
				? null
				: new Regex("^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);

			var result = new List<string>();
			using (var response = (FtpWebResponse)request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// Some servers list names with their directory.
					string name = Path.GetFileName(line.Trim());
					if (name.Length > 0 && (filterRegex == null || filterRegex.IsMatch(name)))
					{
						result.Add(name);
					}
				}
			}

			return result.ToArray();
		}

		public void SetBinaryMode(bool binaryMode)
		{
			this.binaryMode = binaryMode;
		}

		public void Dispose()
		{
			Close();
		}

		private FtpWebRequest CreateRequest(string fileName, string method)
		{
			string path = currentDirectory.Length == 0 ? fileName : currentDirectory + "/" + fileName;
			if (fileName.Length == 0 && path.Length > 0)
			{
				path += "/";
			}

			var request = (FtpWebRequest)WebRequest.Create(new Uri(serverUri, path));
			request.Method = method;
			request.UseBinary = binaryMode;
			request.Credentials = new NetworkCredential("anonymous", "anonymous@");
			request.Timeout = (int)timeout.TotalMilliseconds;
			return request;
		}

		private void CheckOpen()
		{
			if (closed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}
	}
}
