/*
 * Wraps a remote profiles service over HTTP. Every request goes through the ExecuteRequestAsync
 * extension with the OAuth token provider and TranslateException, so HTTP failures surface as
 * typed profile exceptions. Create (POST) and upsert (PATCH) send the profile's Data as produced
 * by DataAsJson. Reads turn JSON values into ProfileItem entries through AsProfileItem. The
 * multi-user lookups POST comma-joined IDs or e-mail addresses and share
 * ParseProfileQueryResponse, which regroups per-key arrays into one UserProfile per profile name.
 * GetProfilesAsync and GetProfileByEmailAsync reuse that parser and lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	///     CAMERA Profile API
	/// </summary>
	public class ProfileApi : IProfileApi
	{
		/// <summary>
		///     Current version
		/// </summary>
		public static readonly string ProfileApiVersionPath = "/api/v1/";

		/// <summary>
		///     Default name of a profile if not specified
		/// </summary>
		public static readonly string DefaultProfileName = "default";

		/// <summary>
		///     CAMERA Profiles API client
		/// </summary>
		/// <param name="accessTokenProvider">OAuth provider</param>
		/// <param name="accountSiteUrl">Base URL for profiles API</param>
		/// <param name="httpClient">HTTP client to use</param>
		public ProfileApi(IOauth2AccessTokenProvider accessTokenProvider, string accountSiteUrl, HttpClient httpClient)
		{
			_httpClient = httpClient;
			_accessTokenProvider = accessTokenProvider;
			_profileApiBaseUrl = new Uri(new Uri(accountSiteUrl), ProfileApiVersionPath);
		}

		public HttpClient HttpClient
		{
			get => _httpClient;
			// The setter rejects null, so a swapped-in client can always be used by the request
			// methods.
			set => _httpClient = value ?? throw new ArgumentNullException(nameof(value));
		}

		/// <inheritdoc />
		public async Task CreateProfileAsync(UserProfile userProfile)
		{
			var fullUrl = new Uri(
				_profileApiBaseUrl,
				$"profiles/{userProfile.ObsaDexId}/{userProfile.ProfileName}");
			// DataAsJson writes String items as JSON strings and Array items as JSON arrays;
			// reading that back into a dictionary gives the request helper an object body with the
			// same shape.
			var requestBody = JsonConvert.DeserializeObject<Dictionary<string, object>>(userProfile.DataAsJson());

			// Only success matters, so the response is disposed at once; a 409 arrives here as
			// ProfileAlreadyExistsException via TranslateException.
			using (await _httpClient
				.ExecuteRequestAsync(fullUrl, HttpMethod.Post, requestBody,
					_accessTokenProvider, translateException: TranslateException)
				.ConfigureAwait(false))
			{
			}
		}

		/// <inheritdoc />
		public async Task<UserProfile> GetProfileAsync(string obsaDexId, string profileName)
		{
			if (string.IsNullOrWhiteSpace(obsaDexId))
			{
				throw new ArgumentException("ObsaDex ID cannot be null or empty", nameof(obsaDexId));
			}

			if (string.IsNullOrWhiteSpace(profileName))
			{
				throw new ArgumentException("Profile name cannot be null or empty", nameof(profileName));
			}

			var fullUrl = new Uri(_profileApiBaseUrl, $"profiles/{obsaDexId}/{profileName}");
			using (var httpResponse = await _httpClient
								   .ExecuteRequestAsync(fullUrl, HttpMethod.Get, null, _accessTokenProvider,
									   translateException: TranslateException)
								   .ConfigureAwait(false))
			{
				// The single-profile response is one JSON object whose top-level properties are
				// the profile's items.
				var data = JObject.Parse(httpResponse.Body);
				// The "me" alias is matched in any letter case here. If the response lacks
				// obsaDexId, the profile keeps "me" as its ID.
				if (obsaDexId.ToLowerInvariant() == "me" && data.TryGetValue("obsaDexId", out var theIdFromApi))
				{
					// If ObsaDex ID was "me", replace the ID var with what the profile API returned, because we need
					// the full ObsaDex ID (e.g. WL_12345678901234567890) to make the UserProfile object.
					obsaDexId = theIdFromApi.ToString();
				}

				// The profile name comes from the caller, not the response.
				var userProfile = new UserProfile(obsaDexId, profileName);
				// Every top-level property is copied into Data, including obsaDexId itself when
				// present.
				foreach (var attribute in data)
				{
					var itemName = attribute.Key;
					var itemValue = AsProfileItem(attribute.Value);
					userProfile.Data.Add(itemName, itemValue);
				}

				return userProfile;
			}
		}

		/// <inheritdoc />
		public async Task<UserProfile> GetProfileByEmailAsync(string emailAddress, string profileName)
		{
			if (string.IsNullOrWhiteSpace(emailAddress))
			{
				throw new ArgumentException("Email address cannot be null or whitespace", nameof(emailAddress));
			}

			if (string.IsNullOrWhiteSpace(profileName))
			{
				throw new ArgumentException("Profile name cannot be null or whitespace", nameof(profileName));
			}

			// A one-address, one-profile lookup. SingleOrDefault yields null when no user came
			// back and throws InvalidOperationException if more than one did.
			var profileList = (await GetProfilesByEmailAddressForMultipleUsersAsync(
				new List<string>() {emailAddress}, new List<string>() {profileName}).ConfigureAwait(false)).Values
				.SingleOrDefault();

			// A null list (no user) or an empty list both give null here, which becomes
			// ProfileNotFoundException below.
			var profile = profileList?.SingleOrDefault();

			if (profile == null)
			{
				throw new
					ProfileNotFoundException($"No profile named: {profileName} found for user with email: {emailAddress}");
			}

			return profile;
		}

		/// <inheritdoc />
		public async Task<Dictionary<string, UserProfile>> GetProfilesAsync(string obsaDexId,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			if (string.IsNullOrWhiteSpace(obsaDexId))
			{
				throw new ArgumentException("ObsaDex ID cannot be null or empty", nameof(obsaDexId));
			}

			var fullUrl = new Uri(_profileApiBaseUrl, $"profiles/{obsaDexId}");
			if (profileNames != null && profileNames.Any())
			{
				// Names are comma-joined, e.g. ["default","work"] gives "default,work".
				fullUrl = fullUrl.AddQueryString("profiles", string.Join(",", profileNames));
			}

			if (keys != null && keys.Any())
			{
				fullUrl = fullUrl.AddQueryString("keys", string.Join(",", keys));
			}

			using (var httpResponse = await _httpClient
								   .ExecuteRequestAsync(fullUrl, HttpMethod.Get, null, _accessTokenProvider,
									   translateException: TranslateException)
								   .ConfigureAwait(false))
			{
				var result = ParseProfileQueryResponse(httpResponse.Body);

				// This "me" check is case-sensitive. Single() requires the response to hold
				// exactly one user and throws InvalidOperationException otherwise.
				if (obsaDexId == "me")
				{
					obsaDexId = result.Keys.Single();
				}

				// A response keyed by a different ID than the one requested is reported as not
				// found.
				if (!result.ContainsKey(obsaDexId))
				{
					throw new ProfileNotFoundException($"No profile found for obsaDexId {obsaDexId}");
				}

				// ParseProfileQueryResponse builds one UserProfile per profile name, so
				// ToDictionary does not meet duplicate keys here.
				return result[obsaDexId].ToDictionary(
					profile => profile.ProfileName,
					profile => profile);
			}
		}

		/// <inheritdoc />
		public async Task<Dictionary<string, List<UserProfile>>> GetProfilesByObsaDexIdForMultipleUsersAsync(
			IEnumerable<string> obsaDexIds,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			// Rejected before any request is built; an empty sequence would otherwise send an
			// empty ID list.
			if (obsaDexIds == null || !obsaDexIds.Any())
			{
				throw new ArgumentException("must specify at least one obsaDexId to look up",
					nameof(obsaDexIds));
			}

			var fullUrl = new Uri(_profileApiBaseUrl, "profiles");

			// The IDs travel as one comma-joined string in the POST body, not as a JSON array.
			var requestBody = new Dictionary<string, object> {{"obsaDexIds", string.Join(",", obsaDexIds)}};

			if (profileNames != null && profileNames.Any())
			{
				requestBody["profiles"] = string.Join(",", profileNames);
			}

			if (keys != null && keys.Any())
			{
				requestBody["keys"] = string.Join(",", keys);
			}

			using (var httpResponse = await _httpClient
								   .ExecuteRequestAsync(fullUrl, HttpMethod.Post, requestBody, _accessTokenProvider,
									   translateException: TranslateException)
								   .ConfigureAwait(false))
			{
				// The result is keyed by obsaDexId. Users absent from the response have no entry.
				return ParseProfileQueryResponse(httpResponse.Body);
			}
		}

		/// <inheritdoc />
		public async Task<Dictionary<string, List<UserProfile>>> GetProfilesByEmailAddressForMultipleUsersAsync(
			IEnumerable<string> emailAddresses,
			IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			if (emailAddresses == null || !emailAddresses.Any())
			{
				throw new ArgumentException("must specify at least one emailAddress to look up",
					nameof(emailAddresses));
			}

			var fullUrl = new Uri(_profileApiBaseUrl, "profiles");

			var requestBody = new Dictionary<string, object> {{"emailAddresses", string.Join(",", emailAddresses)}};

			if (profileNames != null && profileNames.Any())
			{
				requestBody["profiles"] = string.Join(",", profileNames);
			}

			if (keys != null && keys.Any())
			{
				requestBody["keys"] = string.Join(",", keys);
			}

			using (var httpResponse = await _httpClient
								   .ExecuteRequestAsync(fullUrl, HttpMethod.Post, requestBody, _accessTokenProvider,
									   translateException: TranslateException)
								   .ConfigureAwait(false))
			{
				// The result is keyed by the obsaDexId found in the response, not by e-mail
				// address.
				return ParseProfileQueryResponse(httpResponse.Body);
			}
		}

		/// <inheritdoc />
		public async Task UpsertProfileAsync(UserProfile userProfile)
		{
			var fullUrl = new Uri(
				_profileApiBaseUrl,
				$"profiles/{userProfile.ObsaDexId}/{userProfile.ProfileName}");
			var requestBody = JsonConvert.DeserializeObject<Dictionary<string, object>>(userProfile.DataAsJson());

			// The body is the same as for create; only the items present in Data are sent.
			var httpMethod = new HttpMethod("PATCH");

			using (await _httpClient.ExecuteRequestAsync(fullUrl, httpMethod, requestBody,
				_accessTokenProvider, translateException: TranslateException).ConfigureAwait(false))
			{
			}
		}

		/// <inheritdoc />
		public async Task<bool> DeleteProfileAsync(UserProfile userProfile)
		{
			return await DeleteProfileAsync(userProfile.ObsaDexId, userProfile.ProfileName)
						   .ConfigureAwait(false);
		}

		/// <inheritdoc />
		public async Task<bool> DeleteProfileAsync(string obsaDexId, string profileName)
		{
			var fullUrl = new Uri(_profileApiBaseUrl, $"profiles/{obsaDexId}/{profileName}");
			// A 404 is translated to ProfileNotFoundException and reported as false. Every other
			// failure propagates to the caller.
			try
			{
				using (await _httpClient.ExecuteRequestAsync(
					fullUrl,
					HttpMethod.Delete,
					null,
					_accessTokenProvider,
					translateException: TranslateException).ConfigureAwait(false))
				{
					return true;
				}
			}
			catch (ProfileNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// Expects an array of objects. Each object has "obsaDexId" plus properties whose values
		/// are arrays of {"profile","value"} items. The data is pivoted from key-major to
		/// profile-major. Example:
		/// {"obsaDexId":"X","displayName":[{"profile":"default","value":"Al"},{"profile":"work","value":"Bo"}]}
		/// gives X -&gt; [default{displayName:Al}, work{displayName:Bo}].
		/// </summary>
		private static Dictionary<string, List<UserProfile>> ParseProfileQueryResponse(string responseContent)
		{
			JArray responseUsersProfiles;
			// JArray.Parse throws JsonReaderException when the top-level token is an object. That
			// is the fallback case below.
			try
			{
				// Response should always be an array at the top, so 
				// try that first
				responseUsersProfiles = JArray.Parse(responseContent);
			}
			catch (JsonReaderException)
			{
				// If user provided lone obsaDexId as parameter, response will only be a single profile set.
				// In this case that's fine; we'll just put that single profile set into an object to
				// normalize it to the common returned form, which is an array of profile sets.
				responseUsersProfiles = new JArray {JObject.Parse(responseContent)};
			}

			var result = new Dictionary<string, List<UserProfile>>();

			foreach (JObject userProfiles in responseUsersProfiles)
			{
				var obsaDexId = userProfiles["obsaDexId"].Value<string>();
				// A obsaDexId repeated in the array replaces the list built for its earlier
				// entry.
				result[obsaDexId] = new List<UserProfile>();

				foreach (var attribute in userProfiles)
				{
					var attributeName = attribute.Key;

					// The ID is the grouping key, not a profile item, so it is not copied into
					// Data.
					if (attributeName == "obsaDexId")
					{
						continue;
					}

					foreach (JObject item in attribute.Value)
					{
						var profileName = item["profile"].Value<string>();
						var itemValue = AsProfileItem(item["value"]);


						// A linear search keeps exactly one UserProfile per profile name within
						// this user's list.
						var profile =
							result[obsaDexId]
								.SingleOrDefault(p => p.ProfileName == profileName);

						if (profile == null)
						{
							profile = new UserProfile(obsaDexId, profileName);
							result[obsaDexId].Add(profile);
						}

						// Add throws ArgumentException if the same key lists the same profile
						// twice.
						profile.Data.Add(attributeName, itemValue);
					}
				}
			}

			return result;
		}

		private static ProfileItem AsProfileItem(JToken itemValue)
		{
			string valueAsString;
			ProfileItemType type;
			// Arrays are stored as compact JSON text, e.g. ["a","b"] becomes "[\"a\",\"b\"]", so
			// AsType<IEnumerable<string>> can deserialize them later. Scalars are converted to
			// strings, e.g. 5 becomes "5".
			if (itemValue.Type == JTokenType.Array)
			{
				type = ProfileItemType.Array;
				valueAsString = itemValue.ToString(Formatting.None);
			}
			else
			{
				type = ProfileItemType.String;
				valueAsString = itemValue.Value<string>();
			}

			return new ProfileItem(valueAsString, type);
		}

		/// <summary>
		/// The response content becomes the exception message and the original exception is kept as
		/// the inner one. 401, 409 and 404 get specific types; every other status, including the
		/// listed 400, 402 and 403, becomes ProfileApiException.
		/// </summary>
		private static Exception TranslateException(HttpOperationException ex)
		{
			switch (ex.Response.StatusCode)
			{
				case HttpStatusCode.Unauthorized:
					return new UnauthorizedException(ex.Response.Content, ex);
				case HttpStatusCode.Conflict:
					return new ProfileAlreadyExistsException(ex.Response.Content, ex);
				case HttpStatusCode.NotFound:
					return new ProfileNotFoundException(ex.Response.Content, ex);
				case HttpStatusCode.BadRequest:
				case HttpStatusCode.PaymentRequired:
				case HttpStatusCode.Forbidden:
				default:
					return new ProfileApiException(ex.Response.Content, ex);
			}
		}

		private readonly IOauth2AccessTokenProvider _accessTokenProvider;
		private readonly Uri _profileApiBaseUrl;
		/// <summary>
		/// Not readonly because the HttpClient property can replace it after construction.
		/// </summary>
		private HttpClient _httpClient;
	}
}
