// The Activate License sheet (segue "activation"): sends the key to the activation service and, only when the service accepts it, saves the product type it answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public partial class ActivationDialogue : NSViewController
	{
		/// <summary>
		/// Set by the presenting controller; both buttons dismiss the sheet through it.
		/// </summary>
		public ViewController Presentor { get; set; }
		/// <summary>
		/// Raised on the main thread, and only after the granted type has been written to the
		/// config file.
		/// </summary>
		public event EventHandler HideActButton;

		public ActivationDialogue(IntPtr handle) : base(handle)
		{
		}

		partial void activateClick(NSObject sender)
		{
			string key = licenseKey.StringValue.Trim();
			// Disabled so that a second click can't start another request while one is running;
			// only a failure turns it back on.
			activateBtn.Enabled = false;
			// The blocking HTTP call runs on its own thread so the sheet stays responsive; all UI
			// work returns through BeginInvokeOnMainThread.
			new Thread(() =>
			{
				string reason;
				string proType = Activate(key, out reason);
				BeginInvokeOnMainThread(() =>
				{
					if (proType != null)
					{
						try
						{
							Directory.CreateDirectory(variables.configfilepath);
							// Replaces the whole file with one encrypted line, e.g.
							// Encrypt("ProType:3") followed by a newline.
							File.WriteAllText(variables.configfilepathwithname, Security.Encrypt("ProType:" + proType, variables.encdeckey) + "\n");
						}
						catch (Exception ex)
						{
							// A failed write counts as a failed activation: the button is
							// re-enabled and the alert gives the reason.
							proType = null;
							reason = "The license could not be saved: " + ex.Message;
						}
					}
					if (proType == null)
					{
						activateBtn.Enabled = true;
						NSAlert al = new NSAlert
						{
							MessageText = "Activation failed",
							InformativeText = reason,
							Icon = NSImage.ImageNamed(NSImageName.Caution)
						};
						al.RunModal();
						return;
					}
					HideActButton?.Invoke(this, EventArgs.Empty);
					Presentor.DismissViewController(this);
				});
			}).Start();
		}

		partial void cancelClick(NSObject sender)
		{
			Presentor.DismissViewController(this);
		}

		// Returns the product type ("2" or "3") the service grants for the key, or null with the reason.
		string Activate(string key, out string reason)
		{
			try
			{
				using (HttpClient client = new HttpClient())
				{
					FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "key", key } });
					// GetResult blocks this worker thread until the reply arrives; a network error
					// or a timeout lands in the catch below.
					HttpResponseMessage response = client.PostAsync(variables.activationurl, form).GetAwaiter().GetResult();
					string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Trim();
					if (!response.IsSuccessStatusCode)
					{
						reason = "The activation service refused the license key (" + (int)response.StatusCode + " " + response.ReasonPhrase + ").";
						return null;
					}
					// Only an exact body is accepted: "ProType:2" yields "2", while "ProType:4" or
					// any other text is refused.
					if (body == "ProType:2" || body == "ProType:3")
					{
						reason = null;
						return body.Substring("ProType:".Length);
					}
					reason = "The activation service did not accept the license key.";
					return null;
				}
			}
			catch (Exception ex)
			{
				reason = "Could not reach the activation service: " + ex.Message;
				return null;
			}
		}
	}
}
