using System;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources
{
    /// <summary>
    /// Event arguments carrying a feature element (for instance the element that got the focus
    /// within query results); the element may be null.
    /// </summary>
    public class FeatureElementEventArgs : EventArgs
    {
        private readonly IFeatureElement element;

        public FeatureElementEventArgs(IFeatureElement element)
        {
            this.element = element;
        }

        public IFeatureElement Element
        {
            get { return this.element; }
        }
    }
}
