using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	///     CAMERA Profile API
	/// </summary>
	public interface IProfileApi
	{
		/// <summary>
		///     Creates the profile with its data; ProfileAlreadyExistsException if the user has it already.
		/// </summary>
		Task CreateProfileAsync(UserProfile userProfile);

		/// <summary>
		///     Reads one profile of a user ("me" for the caller).
		/// </summary>
		Task<UserProfile> GetProfileAsync(string obsaDexId, string profileName);

		/// <summary>
		///     Reads one profile of the user with this e-mail address.
		/// </summary>
		Task<UserProfile> GetProfileByEmailAsync(string emailAddress, string profileName);

		/// <summary>
		///     Reads a user's profiles by name, optionally only the named profiles and keys.
		/// </summary>
		Task<Dictionary<string, UserProfile>> GetProfilesAsync(string obsaDexId,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null);

		/// <summary>
		///     Reads the profiles of several users, keyed by ObsaDex ID.
		/// </summary>
		Task<Dictionary<string, List<UserProfile>>> GetProfilesByObsaDexIdForMultipleUsersAsync(
			IEnumerable<string> obsaDexIds,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null);

		/// <summary>
		///     Reads the profiles of the users with these e-mail addresses, keyed by ObsaDex ID.
		/// </summary>
		Task<Dictionary<string, List<UserProfile>>> GetProfilesByEmailAddressForMultipleUsersAsync(
			IEnumerable<string> emailAddresses,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null);

		/// <summary>
		///     Merges the profile's data into the stored profile, or stores the profile when the user does not have it yet.
		/// </summary>
		Task UpsertProfileAsync(UserProfile userProfile);

		/// <summary>
		///     Deletes the profile; false if it did not exist.
		/// </summary>
		Task<bool> DeleteProfileAsync(UserProfile userProfile);

		/// <summary>
		///     Deletes the named profile of a user; false if it did not exist.
		/// </summary>
		Task<bool> DeleteProfileAsync(string obsaDexId, string profileName);
	}
}
