/*
 * Builds Osmosis command pipelines. SplitOsmFile adds a read command, then a tee that sends the
 * stream into one bounding-box filter per grid cell, and each filter writes its own file. The
 * caller must still call ConstructCommandLineArgs on the returned client, which renders the read
 * command, then the tee count, then every branch in the order it was added.
 */
namespace Valtenor.OsmLibrary.Osmosis
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Valtenor.Geometry;

    /// <summary>
    /// Helper class that provides facade functionality to the OsmosisClient and the OsmosisCommands.
    /// </summary>
    public static class OsmosisFacade
    {
        public static IOsmosisClient SplitOsmFile(
            string osmFileName, string outputDirectory, Bounds2 osmBounds, 
            double deltaLongitude, double deltaLatitude)
        {
            IOsmosisClient osmosisClient = new OsmosisClient();
            osmosisClient.AddCommand(new ReadXmlCommand(osmFileName));  
          
            string baseFileName = Path.GetFileNameWithoutExtension(osmFileName);
            string extensionName = Path.GetExtension(osmFileName);
            double maxLatitude = osmBounds.MaxY;
            double minLatitude = osmBounds.MinY;
            double maxLongitude = osmBounds.MaxX;
            double minLongitude = osmBounds.MinX;
            List<IInputStreamCommand> teeCommands = new List<IInputStreamCommand>();
            // Cells snap to multiples of the deltas, not to osmBounds, so the grid can reach past
            // it. For example, minLatitude 45.3, maxLatitude 46.1 and delta 0.5 give indices 90 to
            // 92, so the cells run from 45.0 to 46.5. A maximum that falls exactly on a grid line
            // adds no extra cell, because the loop stops before the ceiling index.
            int minDeltaLatitude = (int)Math.Floor(minLatitude / deltaLatitude);
            int maxDeltaLatitude = (int)Math.Ceiling(maxLatitude / deltaLatitude);
            for (int deltaLatitudeIndex = minDeltaLatitude; deltaLatitudeIndex < maxDeltaLatitude; deltaLatitudeIndex++)
            {
                int minDeltaLongitude = (int)Math.Floor(minLongitude / deltaLongitude);
                int maxDeltaLongitude = (int)Math.Ceiling(maxLongitude / deltaLongitude);
                for (int deltaLongitudeIndex = minDeltaLongitude; deltaLongitudeIndex < maxDeltaLongitude;
                    deltaLongitudeIndex++)
                {
                    // Files are numbered by how many cells came before, one row at a time starting
                    // with the lowest latitude. A 3 by 2 grid for map.osm therefore yields
                    // map_split0000.osm to map_split0005.osm.
                    string fileName = string.Format(CultureInfo.InvariantCulture, "{0}_split{1:0000}{2}",
                        baseFileName, teeCommands.Count, extensionName);
                    fileName = Path.Combine(outputDirectory, fileName);
                    Bounds2 splitBounds = new Bounds2(
                        deltaLongitudeIndex * deltaLongitude, deltaLatitudeIndex * deltaLatitude,
                        (deltaLongitudeIndex + 1) * deltaLongitude, 
                        (deltaLatitudeIndex + 1) * deltaLatitude);

                    WriteXmlCommand writeXml = new WriteXmlCommand(fileName);
                    BoundingBoxCommand boundingBoxCommand = new BoundingBoxCommand(
                        splitBounds, writeXml);
                    boundingBoxCommand.CompleteWays = true;
                    teeCommands.Add(boundingBoxCommand);
                }
            }

            osmosisClient.AddCommand(new TeeCommand(teeCommands));
            return osmosisClient;
        }
    }
}
