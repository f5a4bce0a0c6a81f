// Stands in for Aspose.Email's MapiContact: a contact item read from its vCard with FolkerKinzel.VCards; each text the app reads is "" when the card lacks it.
using System;
using System.Collections.Generic;
using System.Linq;
using FolkerKinzel.VCards;
using FolkerKinzel.VCards.Enums;
using FolkerKinzel.VCards.Extensions;
using FolkerKinzel.VCards.Models.Properties;

namespace Aspose.Email.Mapi
{
	public enum ContactSaveFormat
	{
		VCard
	}

	public class MapiContact
	{
		readonly VCard card;

		public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet ();
		public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet ();
		public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet ();
		public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet ();
		public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet ();
		public string Body { get; } = "";
		public string BodyHtml { get; } = "";
		public BodyContentType BodyType { get; } = BodyContentType.PlainText;

		/// <summary>
		/// This constructor is internal, unlike Aspose.Email's public MapiContact constructors, and
		/// it throws FormatException when the text parses to no vCard.
		/// </summary>
		internal MapiContact (string vcardText)
		{
			card = Vcf.Parse (vcardText).FirstOrDefault ();
			if (card == null)
			{
				throw new FormatException ("The contact holds no vCard.");
			}

			NameInfo.DisplayName = Text (card.DisplayNames?.FirstOrNull ()?.Value);
			NameProperty name = card.NameViews?.FirstOrNull ();
			if (name != null)
			{
				NameInfo.GivenName = Join (name.Value.Given);
				NameInfo.Surname = Join (name.Value.Surnames);
			}

			ElectronicAddresses.Email1.EmailAddress = Text (card.EMails?.PrefOrNull ()?.Value);
			ElectronicAddresses.BusinessFax.FaxNumber = Phone (card, PCl.Work, true);
			ElectronicAddresses.HomeFax.FaxNumber = Phone (card, PCl.Home, true);
			Telephones.BusinessTelephoneNumber = Phone (card, PCl.Work, false);
			Telephones.HomeTelephoneNumber = Phone (card, PCl.Home, false);

			AddressProperty work = card.Addresses?.FirstOrNull (a => a.Parameters.PropertyClass.IsSet (PCl.Work));
			if (work != null)
			{
				PhysicalAddresses.WorkAddress.Street = Join (work.Value.Street);
				PhysicalAddresses.WorkAddress.City = Join (work.Value.Locality);
				PhysicalAddresses.WorkAddress.StateOrProvince = Join (work.Value.Region);
				PhysicalAddresses.WorkAddress.Country = Join (work.Value.Country);
			}

			OrgProperty org = card.Organizations?.FirstOrNull ();
			if (org != null)
			{
				ProfessionalInfo.CompanyName = Text (org.Value.Name);
				ProfessionalInfo.DepartmentName = Join (org.Value.Units);
			}
			ProfessionalInfo.Title = Text (card.Titles?.FirstOrNull ()?.Value);

			Body = Text (card.Notes?.FirstOrNull ()?.Value);
		}

		/// <summary>
		/// The format argument is ignored and a vCard 3.0 file is always written, whereas
		/// Aspose.Email writes the format asked for.
		/// </summary>
		public void Save (string fileName, ContactSaveFormat format)
		{
			Vcf.Save (new VCard[] { card }, fileName, VCdVersion.V3_0);
		}

		// the first number of that class (work or home) that is (or is not) a fax
		static string Phone (VCard card, PCl propertyClass, bool fax)
		{
			return Text (card.Phones?.FirstOrNull (p => p.Parameters.PropertyClass.IsSet (propertyClass) && p.Parameters.PhoneType.IsSet (Tel.Fax) == fax)?.Value);
		}

		static string Join (IEnumerable<string> parts)
		{
			return parts == null ? "" : string.Join (" ", parts.Where (p => !string.IsNullOrWhiteSpace (p)));
		}

		static string Text (string value)
		{
			return value ?? "";
		}
	}

	public class MapiContactNamePropertySet
	{
		/// <summary>
		/// Setters are internal in this stub, unlike Aspose.Email, where the app can set these
		/// names.
		/// </summary>
		public string DisplayName { get; internal set; } = "";
		public string GivenName { get; internal set; } = "";
		public string Surname { get; internal set; } = "";
	}

	public class MapiContactElectronicAddressPropertySet
	{
		/// <summary>
		/// Only three of Aspose.Email's electronic addresses exist here; Email2 and Email3, among
		/// others, are missing.
		/// </summary>
		public MapiContactElectronicAddress Email1 { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress BusinessFax { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress HomeFax { get; } = new MapiContactElectronicAddress ();
	}

	public class MapiContactElectronicAddress
	{
		public string EmailAddress { get; internal set; } = "";
		public string FaxNumber { get; internal set; } = "";
	}

	public class MapiContactPhysicalAddressPropertySet
	{
		public MapiContactPhysicalAddress WorkAddress { get; } = new MapiContactPhysicalAddress ();
	}

	public class MapiContactPhysicalAddress
	{
		public string Street { get; internal set; } = "";
		public string City { get; internal set; } = "";
		public string StateOrProvince { get; internal set; } = "";
		public string Country { get; internal set; } = "";
	}

	public class MapiContactProfessionalPropertySet
	{
		public string CompanyName { get; internal set; } = "";
		public string DepartmentName { get; internal set; } = "";
		public string Title { get; internal set; } = "";
	}

	public class MapiContactTelephonePropertySet
	{
		public string BusinessTelephoneNumber { get; internal set; } = "";
		public string HomeTelephoneNumber { get; internal set; } = "";
	}
}
