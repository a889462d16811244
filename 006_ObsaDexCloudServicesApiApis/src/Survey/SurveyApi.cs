/*
 * Fetches one user's answers to one survey for a product. It GETs
 * survey/{surveyId}/{obsaDexId}?product=... under the base URL plus "api/v2/", using the OAuth
 * token provider, and lets the request helper deserialize the body into UserSurveyResponses. A 404
 * means no responses and yields an empty result instead of an error. A 401 becomes
 * UnauthorizedException and any other HTTP failure becomes SurveyApiException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Presentation;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Survey
{
	/// <summary>
	///     CAMERA API implementation
	/// </summary>
	public class SurveyApi : ISurveyApi
	{
		/// <summary>
		///     CAMERA API client implementation
		/// </summary>
		/// <param name="accessTokenProvider">OAUTH token provider</param>
		/// <param name="config">Configuration</param>
		/// <param name="httpClient">HTTP client to use for connection</param>
		public SurveyApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
		{
			_accessTokenProvider = accessTokenProvider;
			_baseApiUrl = new Uri(new Uri(config.BaseUrl), "api/v2/");
			_httpClient = httpClient;
		}

		/// <inheritdoc />
		public async Task<UserSurveyResponses> GetSurveyResponsesAsync(string product, string obsaDexId, string surveyId)
		{
			// All three arguments are checked before any request is made, so blank input never
			// reaches the service.
			if (string.IsNullOrWhiteSpace(product))
			{
				throw new ArgumentException("Product cannot be null or empty", nameof(product));
			}

			if (string.IsNullOrWhiteSpace(obsaDexId))
			{
				throw new ArgumentException("ObsaDex ID cannot be null or empty", nameof(obsaDexId));
			}

			if (string.IsNullOrWhiteSpace(surveyId))
			{
				throw new ArgumentException("Survey cannot be null or empty", nameof(surveyId));
			}

			try
			{
				using (var httpResponse = await _httpClient
					.ExecuteRequestAsync<UserSurveyResponses>(
						new Uri(_baseApiUrl, "survey/" + surveyId + "/" + obsaDexId).AddQueryString("product", product),
						HttpMethod.Get,
						null,
						_accessTokenProvider)
					.ConfigureAwait(false))
				{
					return httpResponse.Body;
				}
			}
			catch (HttpOperationException ex)
			{
				switch (ex.Response.StatusCode)
				{
					case HttpStatusCode.NotFound:
						// The list is empty but not null, so callers can iterate the result
						// without a null check.
						return new UserSurveyResponses()
						{
							SurveyId = surveyId,
							SurveyResponses = new List<UserSurveyResponse>()
						};
					case HttpStatusCode.Unauthorized:
						throw new UnauthorizedException(ex.Response.Content, ex);
					// BadRequest shares the default branch; any status not matched above ends as
					// SurveyApiException carrying the response content.
					case HttpStatusCode.BadRequest:
					default:
						throw new SurveyApiException(ex.Response.Content, ex);
				}
			}
		}

		private readonly IOauth2AccessTokenProvider _accessTokenProvider;
		private readonly Uri _baseApiUrl;
		private readonly HttpClient _httpClient;
	}
}
