/*
 * An image element pairs its Id with a source object. ColladaImageSourceInitFrom is the shown
 * source kind and simply carries a Uri, fixed at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public class ColladaImage : ColladaAsset
    {
        private IColladaImageSource imageSource;

        /// <summary>
        /// Id is set through the inherited ColladaObject property, so it can be replaced later.
        /// </summary>
        public ColladaImage(string id, IColladaImageSource imageSource)
        {
            this.Id = id;
            this.imageSource = imageSource;
        }

        public IColladaImageSource ImageSource
        {
            get { return imageSource; }
        }
    }

    public class ColladaImageSourceInitFrom : IColladaImageSource
    {
        private readonly Uri url;

        public ColladaImageSourceInitFrom(Uri url)
        {
            this.url = url;
        }

        public Uri Url
        {
            get { return url; }
        }
    }
}
