namespace Valtenor.OsmLibrary
{
    using System;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Exception related to OSM element selectors.
    /// </summary>
    [Serializable]
    public class OsmElementSelectorException : Exception
    {
        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OsmElementSelectorException"/> class. 
        /// </summary>
        public OsmElementSelectorException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmElementSelectorException"/> class.
        /// </summary>
        /// <param name="message"> The message. </param>
        public OsmElementSelectorException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmElementSelectorException"/> class. 
        /// </summary>
        /// <param name="message"> The message. </param>
        /// <param name="innerException"> The inner exception. </param>
        public OsmElementSelectorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmElementSelectorException"/> class.
        /// </summary>
        /// <param name="serializationInfo"> The serialization info. </param>
        /// <param name="context"> The context. </param>
        protected OsmElementSelectorException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
        #endregion
    }
}
