// Replaces Aspose.Email's License: no Aspose licence key exists here, so every licence is refused and the app stays in its evaluation path.
using System;
using System.IO;

namespace Aspose.Email
{
	public class License
	{
		public void SetLicense (Stream stream)
		{
			throw new InvalidOperationException ("No Aspose.Email licence can be set: this replacement accepts none.");
		}
	}
}
