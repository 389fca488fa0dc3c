/*
 * Supplies an SRTM tile index. It reads the index from TileIndex.dat in the cache directory and
 * has the subclass rebuild it when that fails. RegenerateIndex must assign Index, because
 * FetchSrtmIndex returns that field. The subclasses shown here also save the index, so the next
 * call can load it from disk.
 */
using System;
using System.Globalization;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Fetches the SRTM tile index from the Internet.</summary>
	public abstract class SrtmIndexFetcherBase : ISrtmIndexFetcher
	{
		public const string IndexFileName = "TileIndex.dat";

		public SrtmIndex FetchSrtmIndex(ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath)
		{
			// Any load failure, whether a missing file, a wrong count or a read exception, leads
			// to creating the directory and regenerating the index.
			if (!TryToLoadIndexFromFile(cacheDirectoryPath))
			{
				EnsureCacheDirExists(cacheDirectoryPath, fileSystem);
				RegenerateIndex(taskExecutionContext, cacheDirectoryPath);
			}

			return index;
		}

		protected SrtmIndexFetcherBase(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		protected SrtmIndex Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public IFileSystem FileSystem
		{
			get
			{
				return fileSystem;
			}
		}

		protected abstract void RegenerateIndex(ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath);

		protected static string GetIndexFilePath(string cacheDirectoryPath)
		{
			return Path.Combine(cacheDirectoryPath, IndexFileName);
		}

		private static void EnsureCacheDirExists(string cacheDirectoryPath, IFileSystem fileSystem)
		{
			try
			{
				fileSystem.EnsureDirectoryExists(cacheDirectoryPath);
			}
			catch (Exception ex)
			{
				// Wraps any directory-creation failure in a DemException and keeps the original
				// exception as the inner exception.
				throw new DemException(string.Format(CultureInfo.InvariantCulture, "Could not create the SRTM cache directory '{0}'", cacheDirectoryPath), DemErrorType.Other, ex);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private bool TryToLoadIndexFromFile(string cacheDirectoryPath)
		{
			try
			{
				index = SrtmIndex.Load(GetIndexFilePath(cacheDirectoryPath), fileSystem);
				return index != null;
			}
			catch (Exception)
			{
				// Resets the field so a value from an earlier load is not kept after a failed one.
				index = null;
				return false;
			}
		}

		#region <<< Privates >>>
		private SrtmIndex index;
		private IFileSystem fileSystem;
		#endregion
	}
}
