// Stands in for the macOS host (Xamarin.Mac): Foundation.NSIndexSet, a table's selected rows in ascending order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		List<nuint> indexes;

		internal NSIndexSet (IEnumerable<int> rows)
		{
			indexes = rows.Distinct ().OrderBy (r => r).Select (r => (nuint)r).ToList ();
		}

		public nuint Count
		{
			get { return (nuint)indexes.Count; }
		}

		public IEnumerator<nuint> GetEnumerator ()
		{
			return indexes.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}
}
