using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// Represents a single item/value pair within a profile for a user.
	/// </summary>
	public class ProfileItem
	{
		public ProfileItemType Type { get; set; }
		public string RawValue { get; set; }

		public ProfileItem()
		{
			// Intentionally set null (normally this is the default
			// for a string... the compiler gives a warning if we don't set it).
			RawValue = null;
			// A String type makes DataAsJson send this item as a plain, here null, string.
			Type = ProfileItemType.String;
		}

		public ProfileItem(string value, ProfileItemType type)
		{
			RawValue = value;
			Type = type;
		}

		/// <summary>
		/// Constructs a ProfileItem with the specified value, treated as a string.
		/// </summary>
		public ProfileItem(string value)
		{
			RawValue = value;
			Type = ProfileItemType.String;
		}

		/// <summary>
		/// Gets the item as the requested type, converting from its raw string format if necessary.
		/// </summary>
		public T AsType<T>() where T : class
		{
			// Special case because we can't convert a string 
			// to itself using JsonConvert.
			if (typeof(T) == typeof(string))
			{
				// A string is returned unchanged. Any other T is parsed from RawValue, so Array
				// items need RawValue to be valid JSON text.
				return RawValue as T;
			}

			return JsonConvert.DeserializeObject<T>(RawValue);
		}
	}
}
