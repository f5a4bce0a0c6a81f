// Stands in for Aspose.Words' LoadOptions and SaveFormat: the encoding the HTML page is read with, and the formats Document.Save writes.
using System.Text;

namespace Aspose.Words
{
	public class LoadOptions
	{
		public Encoding Encoding { get; set; }
	}

	public enum SaveFormat
	{
		Doc,
		Pdf,
		Text
	}
}
