// Stands in for HttpSelfHostConfiguration of ASP.NET Web API Self Host (Microsoft.AspNet.WebApi.SelfHost),
// which NuGet does not serve here.
using System.ServiceModel;

namespace System.Web.Http.SelfHost
{
	/// <summary>
	/// The configuration of a self hosted server: its base address, the root of its routes, and the limits it serves with.
	/// </summary>
	public class HttpSelfHostConfiguration : HttpConfiguration
	{
		public HttpSelfHostConfiguration(string baseAddress) : this(new Uri(baseAddress, UriKind.Absolute)) { }

		private HttpSelfHostConfiguration(Uri baseAddress) : base(new HttpRouteCollection(baseAddress.AbsolutePath))
		{
			BaseAddress = baseAddress;
			MaxConcurrentRequests = 100 * Environment.ProcessorCount;
			MaxReceivedMessageSize = 65536;
			TransferMode = TransferMode.Buffered;
		}

		internal Uri BaseAddress { get; }

		public int MaxConcurrentRequests { get; set; }

		public long MaxReceivedMessageSize { get; set; }

		public TransferMode TransferMode { get; set; }
	}
}
