// Stands in for the macOS host (Xamarin.Mac): the Register, Outlet and Action attributes the storyboard loader looks for.
using System;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method)]
	public class ActionAttribute : Attribute
	{
		public ActionAttribute (string selector)
		{
			Selector = selector;
		}

		public string Selector { get; set; }
	}
}
