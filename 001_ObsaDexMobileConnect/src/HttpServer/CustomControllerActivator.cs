/*
 * Builds each Web API controller by hand from the types the server's container holds. It matches
 * the requested controller type against the four known controllers and resolves their dependencies
 * per request. The file system and task factory are not taken from the container but held by the
 * activator, so all file-transfer controllers it makes share one instance of each. Any other
 * controller type throws.
 */
using System;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using ObsaDex.MobileConnect.HttpServer.Controllers;

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// Builds each controller with the dependencies that the server's container holds.
	/// </summary>
	public class CustomControllerActivator : IHttpControllerActivator
	{
		private readonly CustomDependencyContainer _container;
		/// <summary>
		/// Created once per activator and handed to every FileTransferController, unlike the other
		/// dependencies, which are resolved from the container on each call.
		/// </summary>
		private readonly IFileSystem _fileSystem = new FileSystem();
		private readonly ITaskFactory _taskFactory = new TaskFactory();

		public CustomControllerActivator(CustomDependencyContainer container)
		{
			_container = container;
		}

		/// <summary>
		/// Called for each request, so every request gets a fresh controller; state that must
		/// outlive a request, such as running transfers, has to live elsewhere.
		/// </summary>
		public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
		{
			if (controllerType == typeof(VersionController))
			{
				return new VersionController(_container.Resolve<IVersionProvider>());
			}
			if (controllerType == typeof(InfoController))
			{
				return new InfoController(_container.Resolve<IServerInfoProvider>(), _container.Resolve<IServerEventListener>());
			}
			if (controllerType == typeof(HandshakeController))
			{
				return new HandshakeController(_container.Resolve<IServerEventListener>());
			}
			if (controllerType == typeof(FileTransferController))
			{
				return new FileTransferController(_container.Resolve<IFileTransferListener>(), _container.Resolve<IFileAllowList>(),
					_container.Resolve<IStreamCopier>(), _fileSystem, _taskFactory);
			}

			// An unknown controller type is an error rather than a fall back to a default
			// activator.
			throw new InvalidOperationException("No controller of type " + controllerType.FullName + " can be created.");
		}
	}
}
