// Stands in for the macOS host (Xamarin.Mac): Foundation.NSUrl, a file address an open panel answers.
namespace Foundation
{
	public class NSUrl : NSObject
	{
		internal NSUrl (string path)
		{
			RelativePath = path;
		}

		public string RelativePath { get; private set; }
	}
}
