/*
 * Keeps the built-in raster elevation sources keyed by id, tracks the active source, and builds a
 * custom source from an XML description file in the disk cache when the id is not built in.
 * ConsumeSettings must run before RegisterBuiltInSources, because registration activates the saved
 * id (default "SRTM3") and falls back to "SRTM3" if the custom source cannot be loaded.
 * SetActiveSource takes the same path but lets load failures propagate. A custom source is loaded
 * by checking its cache directory, parsing "<id>.dem.xml" into a DemSourceDescription, and
 * choosing the SRTM3 or SRTM1 reader from its type. PersistSettings writes the active id back
 * under "dem.source".
 */
using System;
using System.Collections.Generic;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Common.Caching;
using Valtenor.Rasters;
using log4net;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Xml.XPath;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Props;
using Valtenor.SpatialReferencing;

namespace Valtenor.DemLibrary
{
    public class DemSourcesRegistry : IDemSourcesRegistry, IUserSettingsConsumer
    {
        /// <summary>
        /// Stays null until RegisterBuiltInSources or SetActiveSource succeeds, and PersistSettings
        /// reads its SourceId, so one of them must have run first.
        /// </summary>
        private IRasterSource activeSource;
        private Dictionary<string, IRasterSource> builtInSources = new Dictionary<string, IRasterSource>();

        private readonly IDiskCache diskCache;
        private readonly IFileSystem fileSystem;
        private readonly ISrsRegistry srsRegistry;
        private readonly ISrtm3CellFileReader srtm3FileReader;
        private readonly ISrtm1CellFileReader srtm1FileReader;

        /// <summary>
        /// Comes from the "dem.source" setting and is used only when RegisterBuiltInSources
        /// activates a source.
        /// </summary>
        private string savedActiveSourceId;

        public DemSourcesRegistry(IDiskCache diskCache, IFileSystem fileSystem, ISrsRegistry srsRegistry, 
            ISrtm3CellFileReader srtm3FileReader, ISrtm1CellFileReader srtm1FileReader)
        {
            this.diskCache = diskCache;
            this.fileSystem = fileSystem;
            this.srsRegistry = srsRegistry;
            this.srtm3FileReader = srtm3FileReader;
            this.srtm1FileReader = srtm1FileReader;
        }

        public IRasterSource ActiveSource
        {
            get { return activeSource; }
        }

        public IRasterSource GetBuiltInSource(string sourceId)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that was never
            // registered.
            return builtInSources[sourceId];
        }

        public bool IsBuiltInSource(string sourceId)
        {
            return builtInSources.ContainsKey(sourceId);
        }

        public void RegisterBuiltInSources(IEnumerable<IRasterSource> customDemSources)
        {
            foreach (var customDemSource in customDemSources)
            {
                // Dictionary.Add throws on a duplicate SourceId, and sources added before the
                // duplicate stay registered.
                builtInSources.Add(customDemSource.SourceId, customDemSource);
            }

            // Fallback is enabled here, so a saved custom id whose files are missing or invalid
            // activates "SRTM3" instead; "SRTM3" must be among the sources just registered, or
            // GetBuiltInSource throws.
            SetActiveSourcePrivate(savedActiveSourceId, true);
        }

        public void SetActiveSource(string sourceId)
        {
            // Without fallback, any failure to load a custom source is rethrown and the previous
            // active source stays in place, because activeSource is assigned only after a
            // successful load.
            SetActiveSourcePrivate(sourceId, false);
        }

        public void ConsumeSettings(PropertiesSchemaBuilder schemaBuilder, IUserSettings settings)
        {
            savedActiveSourceId = settings.Get<string>("dem.source");
            // A missing setting comes back as null here and selects the built-in "SRTM3" source.
            if (savedActiveSourceId == null)
            {
                savedActiveSourceId = "SRTM3";
            }
        }

        public void PersistSettings(IUserSettings settings)
        {
            settings.SetValue("dem.source", activeSource.SourceId);
        }

        private void SetActiveSourcePrivate(string sourceId, bool fallbackToDefaultBuiltInSource)
        {
            // Built-in ids take priority; any other id is treated as a custom source stored under
            // the disk cache.
            if (!IsBuiltInSource(sourceId))
            {
                try
                {
                    string cacheDir = diskCache.GetFullFilePath(RasterUtils.GetRasterCacheLocalPath(sourceId));
                    DemSourceDescription demSourceDesc = LoadDemSourceDescriptionFile(sourceId, cacheDir);
                    activeSource = CreateDemSourceFromDescription(demSourceDesc, sourceId, cacheDir);
                    return;
                }
                catch (Exception)
                {
                    // Every exception type is caught here, including a missing directory or file,
                    // bad XML, and an unsupported type or SRS.
                    if (fallbackToDefaultBuiltInSource)
                    {
                        // Execution continues to the built-in lookup below with the default id.
                        sourceId = "SRTM3";
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Reached for a built-in id, or after a custom load failed with fallback enabled.
            activeSource = GetBuiltInSource(sourceId);
        }

        private DemSourceDescription LoadDemSourceDescriptionFile(string sourceId, string cacheDir)
        {
            if (!fileSystem.DoesDirectoryExist(cacheDir))
            {
                throw new DemException(String.Format(CultureInfo.InvariantCulture, "The custom DEM source directory '{0}' does not exist.", cacheDir), 
                    DemErrorType.InvalidDemSource);
            }
                
            // For example, source id "MyDem" gives the file "MyDem.dem.xml" inside cacheDir.
            string fileName = String.Format(CultureInfo.InvariantCulture, "{0}.dem.xml", sourceId);
            string descFilePath = Path.Combine(cacheDir, fileName);
            if (!fileSystem.DoesFileExist(descFilePath))
            {
                throw new DemException(String.Format(CultureInfo.InvariantCulture, "The custom DEM source description file '{0}' does not exist.", descFilePath),
                    DemErrorType.InvalidDemSource);
            }

            var descriptor = new DemSourceDescription();

            try
            {
                // The extractors run in order, so a missing type is reported before any SRID
                // problem; their DemExceptions pass through unwrapped, and only XmlException is
                // wrapped.
                XmlDocument doc = fileSystem.ReadFileAsXmlDocument(descFilePath);
                ExtractSourceType(descriptor, doc);
                ExtractSrid(descriptor, doc);
                ExtractSourceDescription(descriptor, doc);
                ExtractCopyrightText(descriptor, doc);
                ExtractCopyrightDetails(descriptor, doc);
            }
            catch (XmlException xmlEx)
            {
                throw new DemException(String.Format(CultureInfo.InvariantCulture, "The custom DEM source description file '{0}' is invalid.", descFilePath),
                    DemErrorType.InvalidDemSource, xmlEx);
            }

            return descriptor;
        }

        private static void ExtractSourceType(DemSourceDescription desc, XmlDocument doc)
        {
            // The path is evaluated from the document node, so the root element must be named
            // "dem"; the type element is the only required one.
            XmlNode node = doc.SelectSingleNode("dem/type");
            if (node == null)
            {
                throw new DemException("Missing DEM type information (dem/type)", DemErrorType.InvalidDemSource);
            }

            // Case is kept here; CreateDemSourceFromDescription lowercases the value when it
            // compares.
            desc.SourceType = node.InnerText.Trim();
        }

        private void ExtractSrid(DemSourceDescription desc, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("dem/srid");
            // Without this element, Srid keeps its default of 4326.
            if (node != null)
            {
                string sridText = node.InnerText.Trim();

                try
                {
                    // The text is resolved through the SRS registry rather than parsed as a
                    // number, and the registry's Srid is the value stored.
                    int srid = srsRegistry.GetSrsBySrsId(sridText).Srid;
                    desc.Srid = srid;
                }
                catch (KeyNotFoundException)
                {
                    // Only KeyNotFoundException is translated; other exceptions from the registry
                    // propagate unchanged.
                    throw new DemException(String.Format(CultureInfo.InvariantCulture, "Unsupported SRS ID ('{0}')", sridText), DemErrorType.InvalidDemSource);
                }

                
            }
        }

        private static void ExtractSourceDescription(DemSourceDescription desc, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("dem/desc");
            if (node != null)
            {
                desc.SourceDescription = node.InnerText.Trim();
            }
        }

        private static void ExtractCopyrightText(DemSourceDescription desc, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("dem/copyright/text");
            if (node != null)
            {
                desc.AttributionText = node.InnerText.Trim();
            }
        }

        private static void ExtractCopyrightDetails(DemSourceDescription desc, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("dem/copyright/details");
            if (node != null)
            {
                desc.CopyrightDetails = node.InnerText.Trim();
            }
        }

        private IRasterSource CreateDemSourceFromDescription(DemSourceDescription desc, string sourceId, string cacheDir)
        {
            // Matching is case-insensitive, so "SRTM1" and "Srtm1" both select the second case.
            switch (desc.SourceType.ToLowerInvariant())
            {
                case "srtm3":
                    // Each type passes its own size constant together with the matching cell file
                    // reader.
                    return new CustomSrtmSource(sourceId, cacheDir, 1200, srtm3FileReader, fileSystem);
                case "srtm1":
                    return new CustomSrtmSource(sourceId, cacheDir, 3600, srtm1FileReader, fileSystem);
            }

            throw new DemException(String.Format(CultureInfo.InvariantCulture, "Unsupported DEM type ('{0}')", desc.SourceType), DemErrorType.InvalidDemSource);
        }
    }
}
