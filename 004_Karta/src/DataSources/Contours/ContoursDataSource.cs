/*
 * Map data source that holds an in-memory contours set and persists it to an SQLite file through
 * ContoursInSqliteDataSource. The bounding box comes from the current set. Queries go through a
 * feature query executor that is built lazily over that set. Save writes the set and adopts the
 * destination as the new file name. Reload reads the set back from that file and then discards the
 * cached executor so the next query sees the new data.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources.Contours
{
	/// <summary>
	/// Contours data source. Not intended to modify it once it has been generated.
	/// </summary>
	public class ContoursDataSource : FileBasedMapDataSourceBase, IQueryable
	{
		public ContoursDataSource(string fileName, IContoursSet contoursSet, IFileSystem fileSystem, IMapDataSourceFactory mapDataSourceFactory, IMapDataLayerFactory layerFactory)
			: base(mapDataSourceFactory)
		{
			this.fileName = fileName;
			this.contoursSet = contoursSet;
			this.fileSystem = fileSystem;
			this.layerFactory = layerFactory;
		}

		public override BoundingBox BoundingBox
		{
			get { return contoursSet.BoundingBox; }
		}

		public override string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public override string Description
		{
			get { return "Contours (SQLite)"; }
		}


		public IFeatureQueryExecutor FeatureQueryExecutor
		{
			get
			{
				// The executor is created on first use and bound to whatever contours set is
				// current at that moment.
				if (featureQueryExecutor == null)
				{
					featureQueryExecutor = new ContoursFeatureQueryExecutor(contoursSet);
				}
				return featureQueryExecutor;
			}
		}
		public override IMapDataLayer CreateLayer()
		{
			return layerFactory.CreateContoursLayer(this);
		}

		public override void Reload(ITaskExecutionContext taskExecutionContext)
		{
			// Reloading only works once the source is tied to a file; otherwise it throws
			// InvalidOperationException.
			if (!IsSaved)
			{
				throw new InvalidOperationException("The Contours source is not tied to a file and so cannot be reloaded.");
			}

			ContoursInSqliteDataSource ds = new ContoursInSqliteDataSource(fileName, fileSystem);
			// The reload passes an elevation interval of 1 and the set's current bounding box, so
			// only elevations that are multiples of 1 are read back.
			contoursSet = ds.FetchContours(1d, BoundingBox);

			// Dropping the cached executor forces FeatureQueryExecutor to rebuild it over the
			// newly loaded set.
			featureQueryExecutor = null;

			InvokeMapDataSourceUpdated();

			return;
		}

		/// <inheritdoc/>
		public override void Save(string destinationFileName, IList<string> generatedFiles)
		{
			ContoursInSqliteDataSource ds = new ContoursInSqliteDataSource(destinationFileName, fileSystem);
			ds.StoreContours(contoursSet);
			generatedFiles.Add(destinationFileName);
			// The file name is switched to the destination only after the store has finished, so
			// an exception while writing leaves the previous name in place.
			fileName = destinationFileName;
			InvokeSavedEvent();
		}

		protected override void Dispose(bool disposing)
		{
			// The disposed flag makes repeated Dispose calls do nothing after the first.
			if (!disposed)
			{
				if (disposing)
				{
					featureQueryExecutor = null;
					contoursSet = null;
				}
				disposed = true;
			}
		}

		private bool disposed;
		private IFeatureQueryExecutor featureQueryExecutor;
		private string fileName;
		private IContoursSet contoursSet;
		private readonly IFileSystem fileSystem;
		private readonly IMapDataLayerFactory layerFactory;
	}
}
