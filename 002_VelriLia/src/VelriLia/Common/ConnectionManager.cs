/*
 * Holds the service addresses the client uses and hands them out either Base64-decoded or as
 * stored. Each address is a private field holding Base64 text until the constructor, given a
 * non-empty base address, overwrites the fields with that plain address through SetAccountUrls and
 * SetWebUrls. The properties pass their field through DecodeUrl, which returns the raw text when
 * it is not valid Base64, so both the encoded defaults and plain overrides come out readable. The
 * Get methods return the field as it stands.
 */
using System;
using System.Text;

namespace VelriLia.Common
{
	public class ConnectionManager
	{
		/// <summary>
		/// Each field below holds Base64 text by default, and several share one encoded value.
		/// </summary>
		private string genUrl = "aHR0cDovL2FyYWNodWFuLnh5enp6";

		private string genBackupUrl = "aHR0cDovL3NoYW5naHR1bS5jbi8=";

		private string apiUrl = "aHR0cDovL3NoYW5naHR1bS5jbi8=";

		private string regUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvcmVnLw==";

		private string pptWebUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvY2hhbmdlUGFzc3dvcmQv";

		private string ocrTextBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhLw==";

		private string changePassUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhLw==";

		private string apiBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vY3I=";

		private string khubBackendUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vY3I=";

		private string payUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcmF6YWxhL29jcl90YWJsZV9oY2c=";

		private string ocrTextUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcmF6YWxhL29jcl90YWJsZV9oY2c=";

		private string pdfUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vZmQvdG9PZm0=";

		private string convertUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEvcGx1cy9vZnQv";

		private string pdf2DocUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhL1BkZjJkb2NfSEpUVA==";

		private string doc2OfdUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODAvcmF6YWxhL2RvY3ltbDJmaWxlX2hqdHQ=";

		private string ocrTableUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEva25vd2xlZGdlZ3JhcGgv";

		private string ocrTableBackupUrl = "aHR0cDovL2lhc3NpdC5jb206MTg3ODEva25vd2xlZGdlZ3JhcGgv";

		private string newChatWebUrl = "aHR0cDovL3dlYi5uZXdiaW0uY246MTg3ODEva2hjaGF0L2N0bC9pbmRleC9hcGxheQ==";

		private string newChatWebBackupUrl = "aHR0cDovL2xjaC5uZXdiaW0uY246MTg3ODEva2hjaGF0L2N0bC9pbmRleC9hcGxheQ==";

		private string newChatWebVipUrl = "aHR0cDovL3NoYW5naHR1bS5jbi9oaGMvUHB0L2luZGV4";

		private string kHubWebUrl = "aHR0cDovL3NoYW5naHR1bS5sYW4v";

		private string kHuntWebUrl = "aHR0cDovL3N0dWR5LnNoYW5naHR1bS5jbi8=";

		/// <summary>
		/// With a base address, every address below points at it (Static's ServiceUrl setting).
		/// </summary>
		public ConnectionManager(string baseUrl = null)
		{
			// A null or empty base address leaves every field on its encoded default.
			if (!string.IsNullOrEmpty(baseUrl))
			{
				SetAccountUrls(baseUrl);
				SetWebUrls(baseUrl);
			}
		}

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

		/// <summary>
		/// Reads the same field as portalOriginalUrl1, genUrl, so both properties yield the same
		/// decoded address.
		/// </summary>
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

		/// <summary>
		/// Only the two web addresses change here; SetAccountUrls covers every other field, which
		/// is why the constructor calls both.
		/// </summary>
		internal void SetWebUrls(string baseUrl)
		{
			kHubWebUrl = baseUrl;
			kHuntWebUrl = baseUrl;
		}

		private string GetOcrTextUrlValue()
		{
			return ocrTextUrl;
		}

		internal void SetAccountUrls(string l)
		{
			genUrl = genBackupUrl = apiUrl = apiBackupUrl = regUrl = changePassUrl = pptWebUrl = l;
			// The pay address keeps the phone and licence slots that UIUtils.ShowActiveForm fills.
			payUrl = l + "pay?phone={0}&license={1}";
			khubBackendUrl = ocrTextUrl = ocrTextBackupUrl = pdfUrl = convertUrl = l;
			pdf2DocUrl = doc2OfdUrl = ocrTableUrl = ocrTableBackupUrl = l;
			newChatWebUrl = newChatWebBackupUrl = newChatWebVipUrl = l;
		}

		/// <summary>
		/// Decodes Base64 into UTF-8 text; null and empty values come back unchanged.
		/// </summary>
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

		/// <summary>
		/// Returns genUrl without decoding, unlike UserCenterUrl, which decodes the same field.
		/// </summary>
		public string GetPortalUrl()
		{
			return GetUserCenterBaseUrl();
		}

		/// <summary>
		/// This and the Get methods below skip DecodeUrl, so by default they return the Base64 text
		/// and give a plain address only after SetAccountUrls.
		/// </summary>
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

		public string GetOcrTableUrl()
		{
			return ocrTableUrl;
		}

		public string GetOcrTableUrlBackup()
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
