using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// Represents a profile for a user
	/// </summary>
	public class UserProfile
	{
		/// <summary>
		/// Default name for a profile.
		/// </summary>
		public static readonly string DefaultProfileName = "default";

		/// <summary>
		/// Common keys
		/// </summary>
		public static class DefaultKeys
		{
			public static readonly string Email = "_email";
			public static readonly string IsActivated = "_isActivated";
			public static readonly string TwitterId = "twitterId";
			public static readonly string DisplayName = "displayName";
			public static readonly string FirstName = "_firstName";
			public static readonly string LastName = "_lastName";
			public static readonly string ProfilePictureUrl = "profilePictureUrl";
		}

		/// <summary>
		/// The ObsaDex ID this profile is for.
		/// </summary>
		public string ObsaDexId { get; set; }

		/// <summary>
		/// The name of this profile.
		/// </summary>
		public string ProfileName { get; set; }

		/// <summary>
		/// Holds the data that is in this profile.
		/// </summary>
		public IDictionary<string, ProfileItem> Data { get; set; }

		public UserProfile()
			: this(null, null) { }

		public UserProfile(string obsaDexId, string profileName)
			: this(obsaDexId, profileName, new Dictionary<string, ProfileItem>()) { }

		public UserProfile(string obsaDexId, string profileName, IEnumerable<KeyValuePair<string, ProfileItem>> data)
		{
			ObsaDexId = obsaDexId;
			ProfileName = profileName;
			// The entries are copied into a new Dictionary. A null data argument or a duplicate
			// key throws.
			Data = data.ToDictionary(i => i.Key, i => i.Value);
		}

		public string DataAsJson()
		{
			// Array items are parsed back into string lists, so they serialize as JSON arrays
			// (["a","b"]) rather than as quoted JSON text.
			return JsonConvert.SerializeObject(Data.ToDictionary(kvp => kvp.Key, GetValueAsRawType));
		}

		private static object GetValueAsRawType(KeyValuePair<string, ProfileItem> kvp)
		{
			if (kvp.Value.Type == ProfileItemType.String)
			{
				return kvp.Value.AsType<string>();
			}

			if (kvp.Value.Type == ProfileItemType.Array)
			{
				return kvp.Value.AsType<IEnumerable<string>>();
			}

			// One item of any other type makes the whole profile fail to serialize.
			throw new InvalidOperationException($"Encountered unexpected ProfileItemType of {kvp.Value.Type}");
		}
	}
}
