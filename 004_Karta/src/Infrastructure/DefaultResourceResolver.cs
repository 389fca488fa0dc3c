/*
 * Turns a resource location into ResourceData marked as web or file, resolving relative locations
 * against BaseLocation.
 */
namespace Karta.Infrastructure
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using Valtenor.Common.Caching;

	public class DefaultResourceResolver : IResourceResolver
	{
		private string baseLocation;

		[SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		public ResourceData ResolveResource(string resourceLocation)
		{
			if (resourceLocation == null)
				throw new ArgumentNullException("resourceLocation");

			ResourceData resourceData;
			// Absolute URIs are used as given. A relative location is joined to a web base as a
			// URI, and otherwise joined to the base as a file path.
			if (IsWebLocation(resourceLocation))
			{
				resourceData = new ResourceData(ResourceType.Web, resourceLocation);
			}
			else if (IsWebLocation(this.baseLocation))
			{
				Uri uri = new Uri(new Uri(this.baseLocation), resourceLocation);
				resourceData = new ResourceData(ResourceType.Web, uri.ToString());
			}
			else
			{
				string fileLocation = Path.Combine(this.baseLocation, resourceLocation);
				resourceData = new ResourceData(ResourceType.File, fileLocation);
			}

			return resourceData;
		}

		public string BaseLocation { get { return this.baseLocation; } set { this.baseLocation = value; } }

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Uri")]
		protected static bool IsWebLocation(string location)
		{
			// A location counts as web exactly when it parses as an absolute Uri; a
			// UriFormatException means it does not.
			try
			{
// ReSharper disable UnusedVariable
				Uri discardedVariable = new Uri(location);
// ReSharper restore UnusedVariable
				return true;
			}
			catch (UriFormatException)
			{
				return false;
			}
		}
	}
}
