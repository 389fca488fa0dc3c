using System;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources
{
    /// <summary>
    /// The feature found by a feature query, with one of its elements optionally in focus (the one
    /// the user is looking at); the highlight layer draws the whole feature and, on top, the focused
    /// element.
    /// </summary>
    public class FeatureQueryResults
    {
        private readonly IFeature feature;
        private IFeatureElement elementInFocus;
        private IFeature featureForFocusedElement;

        public FeatureQueryResults(IFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            this.feature = feature;
        }

        /// <summary>
        /// Raised when another element (or none) gets the focus.
        /// </summary>
        public event EventHandler<FeatureElementEventArgs> ElementInFocusChanged;

        public IFeature Feature
        {
            get { return this.feature; }
        }

        /// <summary>
        /// The focused element of the feature, or null when none has the focus.
        /// </summary>
        public IFeatureElement ElementInFocus
        {
            get { return this.elementInFocus; }
            set
            {
                if (ReferenceEquals(value, this.elementInFocus))
                {
                    return;
                }

                this.elementInFocus = value;
                this.featureForFocusedElement = null;

                EventHandler<FeatureElementEventArgs> handler = this.ElementInFocusChanged;
                if (handler != null)
                {
                    handler(this, new FeatureElementEventArgs(value));
                }
            }
        }

        /// <summary>
        /// A feature (in the SRS of <see cref="Feature"/>) holding only the focused element, built
        /// when first asked for; null when no element has the focus.
        /// </summary>
        public IFeature FeatureForFocusedElement
        {
            get
            {
                if (this.elementInFocus == null)
                {
                    return null;
                }

                if (this.featureForFocusedElement == null)
                {
                    SimpleFeature focused = new SimpleFeature(this.feature.Srid);
                    if (this.elementInFocus is IFeaturePointElement)
                    {
                        focused.AddPoint((IFeaturePointElement)this.elementInFocus);
                    }
                    else if (this.elementInFocus is IFeaturePolygonElement)
                    {
                        focused.AddPolygon((IFeaturePolygonElement)this.elementInFocus);
                    }
                    else if (this.elementInFocus is IFeaturePolylineElement)
                    {
                        focused.AddPolyline((IFeaturePolylineElement)this.elementInFocus);
                    }

                    this.featureForFocusedElement = focused;
                }

                return this.featureForFocusedElement;
            }
        }
    }
}
