// Stands in for Aspose.Email's MapiCalendar: an appointment item read from its iCalendar text with Ical.Net.
using System.IO;
using System.Linq;
using Ical.Net.CalendarComponents;
using Ical.Net.Serialization;

namespace Aspose.Email.Calendar
{
	public enum AppointmentSaveFormat
	{
		Ics
	}
}

namespace Aspose.Email.Mapi
{
	public class MapiCalendar
	{
		readonly Ical.Net.Calendar calendar;

		// the appointment's summary, "" when it has none
		public string Subject { get; }

		internal MapiCalendar (string icsText)
		{
			calendar = Ical.Net.Calendar.Load (icsText);
			CalendarEvent appointment = calendar.Events.FirstOrDefault ();
			Subject = appointment == null || appointment.Summary == null ? "" : appointment.Summary;
		}

		public void Save (string fileName, Aspose.Email.Calendar.AppointmentSaveFormat format)
		{
			File.WriteAllText (fileName, new CalendarSerializer ().SerializeToString (calendar));
		}
	}
}
