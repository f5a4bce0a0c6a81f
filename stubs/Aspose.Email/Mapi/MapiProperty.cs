// Replaces Aspose.Email's MapiProperty, MapiPropertyCollection and MapiPropertyTag, for the attachment properties the app reads (the Content-Id).
using System.Collections.Generic;

namespace Aspose.Email.Mapi
{
	public static class MapiPropertyTag
	{
		public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
		public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
	}

	public class MapiProperty
	{
		readonly string value;

		internal MapiProperty (string value)
		{
			this.value = value;
		}

		public string GetString ()
		{
			return value;
		}
	}

	public class MapiPropertyCollection : Dictionary<long, MapiProperty>
	{
	}
}
