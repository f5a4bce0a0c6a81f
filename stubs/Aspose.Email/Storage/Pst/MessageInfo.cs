// Replaces Aspose.Email's MessageInfo and MessageInfoCollection: one item entry of a folder of the PST stand-in (see PersonalStorage.cs).
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
	public class MessageInfo
	{
		readonly PersonalStorage storage;
		string subject;

		internal MessageInfo (PersonalStorage storage, string entryName)
		{
			this.storage = storage;
			EntryName = entryName;
		}

		internal string EntryName { get; }

		// a mail's subject, a contact's display name, an appointment's summary
		public string Subject
		{
			get
			{
				if (subject == null)
				{
					subject = MapiMessage.ReadSubject (Path.GetExtension (EntryName), storage.Read (EntryName));
				}
				return subject;
			}
		}
	}

	public class MessageInfoCollection : List<MessageInfo>
	{
	}
}
