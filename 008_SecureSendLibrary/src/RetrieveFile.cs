/*
 * Turns a REST response into a file: the raw body bytes, plus a name taken from the
 * Content-Disposition header.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using RestSharp;

namespace SecureSendLibrary
{
	public class FileDetails
	{
		public string FileName { get; set; }
		public byte[] FileBytes { get; set; }
	}

	public static class RestResponseExtension
	{
		public static FileDetails RetrieveFile(this IRestResponse response)
		{
			var fileDetails = new FileDetails();
			fileDetails.FileBytes = response.RawBytes;
			var contentDisposition = new ContentDisposition(Convert.ToString(response.Headers.FirstOrDefault(x => x.Name == "Content-Disposition")?.Value));
			fileDetails.FileName = DecodeFileName(contentDisposition.FileName);
			return fileDetails;
		}

		private static string DecodeFileName(string contentFileName)
		{
			var fileName = contentFileName;
			// Only names starting with the lowercase "=?utf-8?" encoded-word prefix are changed.
			// Attachment decodes them when it reads the name. Any other name is returned
			// unchanged.
			if (contentFileName.StartsWith("=?utf-8?"))
			{
				fileName = Attachment.CreateAttachmentFromString("", fileName)
					.Name;
			}

			return fileName;
		}
	}
}
