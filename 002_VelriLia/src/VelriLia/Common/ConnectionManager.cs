using System;
using System.Text;

namespace VelriLia.Common
{
	public class ConnectionManager
	{
		private readonly string genUrl = "aHR0cDovL2FyYWNodWFuLnh5enp6";

		private readonly string genBackupUrl = "aHR0cDovL3NoYW5naHR1bS5jbi8=";

		private readonly string apiUrl = "aHR0cDovL3NoYW5naHR1bS5jbi8=";

		private readonly string regUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvcmVnLw==";

		private readonly string pptWebUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvY2hhbmdlUGFzc3dvcmQv";

		private readonly string ocrTextBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhLw==";

		private readonly string changePassUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhLw==";

		private readonly string apiBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vY3I=";

		private readonly string khubBackendUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vY3I=";

		private readonly string payUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcmF6YWxhL29jcl90YWJsZV9oY2c=";

		private readonly string ocrTextUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcmF6YWxhL29jcl90YWJsZV9oY2c=";

		private readonly string pdfUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vZmQvdG9PZm0=";

		private readonly string convertUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vZnQv";

		private readonly string pdf2DocUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhL1BkZjJkb2NfSEpUVA==";

		private readonly string doc2OfdUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhL2RvY3ltbDJmaWxlX2hqdHQ=";

		private readonly string ocrTableUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEva25vd2xlZGdlZ3JhcGgv";

		private readonly string ocrTableBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEva25vd2xlZGdlZ3JhcGgv";

		private readonly string newChatWebUrl = "aHR0cDovL3dlYi5uZXdiaW0uY246MTg3ODEva2hjaGF0L2N0bC9pbmRleC9hcGxheQ==";

		private readonly string newChatWebBackupUrl = "aHR0cDovL2xjaC5uZXdiaW0uY246MTg3ODEva2hjaGF0L2N0bC9pbmRleC9hcGxheQ==";

		private readonly string newChatWebVipUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvUHB0L2luZGV4";

		private string kHubWebUrl = "aHR0cDovL3NoYW5naHR1bS5sYW4v";

		private string kHuntWebUrl = "aHR0cDovL3N0dWR5LnNoYW5naHR1bS5jbi8=";

		public string KHubWebUrl
		{
			get
			{
				return DecodeUrl(GetKHubWebBaseUrl());
			}
		}

		public string KHuntWebUrl
		{
			get
			{
				return DecodeUrl(GetKHuntWebBaseUrl());
			}
		}

		public string PDFUrl
		{
			get
			{
				return DecodeUrl(pdfUrl);
			}
		}

		public string ConvertUrl
		{
			get
			{
				return DecodeUrl(convertUrl);
			}
		}

		public string PayUrl
		{
			get
			{
				return DecodeUrl(payUrl);
			}
		}

		public string NewChatWebUrl
		{
			get
			{
				return DecodeUrl(newChatWebUrl);
			}
		}

		public string NewChatWebVIPUrl
		{
			get
			{
				return DecodeUrl(newChatWebVipUrl);
			}
		}

		public string PPTWebUrl
		{
			get
			{
				return DecodeUrl(pptWebUrl);
			}
		}

		public string portalOriginalUrl1
		{
			get
			{
				return DecodeUrl(genUrl);
			}
		}

		public string portalOriginalUrl2
		{
			get
			{
				return DecodeUrl(genBackupUrl);
			}
		}

		private string GetKHubWebBaseUrl()
		{
			return kHubWebUrl;
		}

		private string GetKHuntWebBaseUrl()
		{
			return kHuntWebUrl;
		}

		public string UserCenterUrl
		{
			get
			{
				return DecodeUrl(GetUserCenterBaseUrl());
			}
		}

		private string GetUserCenterBaseUrl()
		{
			return GetGenUrlValue();
		}

		private string GetGenUrlValue()
		{
			return genUrl;
		}

		private string GetGenBackupUrlValue()
		{
			return genBackupUrl;
		}

		private string GetApiUrlValue()
		{
			return apiUrl;
		}

		private string GetApiBackupUrlValue()
		{
			return apiBackupUrl;
		}

		private string GetRegUrlValue()
		{
			return regUrl;
		}

		private string GetChangePassUrlValue()
		{
			return changePassUrl;
		}

		private string GetKhubBackendUrlValue()
		{
			return khubBackendUrl;
		}

		private void SetWebUrls(string l)
		{
			kHubWebUrl = l;
			kHuntWebUrl = l;
		}

		private string GetOcrTextUrlValue()
		{
			return ocrTextUrl;
		}

		private void SetAccountUrls(string l)
		{
		}

		private static string DecodeUrl(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(value));
			}
			catch (FormatException)
			{
				return value;
			}
		}

		public string GetPortalUrl()
		{
			return GetUserCenterBaseUrl();
		}

		public string GetGenUrl()
		{
			return GetGenUrlValue();
		}

		public string GetGenBackupUrl()
		{
			return GetGenBackupUrlValue();
		}

		public string GetApiUrl()
		{
			return GetApiUrlValue();
		}

		public string GetApiBackupUrl()
		{
			return GetApiBackupUrlValue();
		}

		public string GetRegUrl()
		{
			return GetRegUrlValue();
		}

		public string GetChangePassUrl()
		{
			return GetChangePassUrlValue();
		}

		public string GetKhubBackendUrl()
		{
			return GetKhubBackendUrlValue();
		}

		public string GetOcrTextUrl()
		{
			return GetOcrTextUrlValue();
		}

		public string GetOcrTextUrlBackup()
		{
			return ocrTextBackupUrl;
		}

		public string GetOcTableUrl()
		{
			return ocrTableUrl;
		}

		public string GetOcTableUrlBackup()
		{
			return ocrTableBackupUrl;
		}

		public string GetPdf2DocUrl()
		{
			return pdf2DocUrl;
		}

		public string GetDoc2OfdUrl()
		{
			return doc2OfdUrl;
		}
	}
}
