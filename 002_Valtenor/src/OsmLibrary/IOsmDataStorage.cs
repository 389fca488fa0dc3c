namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// A receiver of OSM data, filled through bulk insert sessions.
    /// </summary>
    public interface IOsmDataStorage
    {
        /// <summary>
        /// Starts a bulk insert session.
        /// </summary>
        /// <param name="threadSafe">If <c>true</c>, the session may be used from several threads at once.</param>
        /// <returns>The session.</returns>
        IOsmDataBulkInsertSession StartBulkInsertSession(bool threadSafe);

        /// <summary>
        /// Ends the bulk insert session.
        /// </summary>
        void EndBulkInsertSession();
    }
}
