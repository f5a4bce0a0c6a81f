// Stands in for Aspose.Words' License: no Aspose key exists here, so every licence is refused.
using System;
using System.IO;

namespace Aspose.Words
{
	public class License
	{
		public void SetLicense (Stream stream)
		{
			throw new InvalidOperationException ("Aspose.Words licences are not supported: this build converts without one.");
		}
	}
}
