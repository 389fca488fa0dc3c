/*
 * Common effect profile built around one TechniqueFX. Its own Id and Asset are held in its own
 * fields, independent of any Effect that lists it, and its image and parameter lists start empty.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class EffectProfileCommon : IEffectProfile, IColladaAsset
    {
        private string id;
        private Asset asset;
        private readonly TechniqueFX technique;

        private List<ColladaImage> images = new List<ColladaImage>();
        private List<NewParam> newParams = new List<NewParam>();

        /// <summary>
        /// The technique cannot be replaced later; a null argument stays null and Technique returns
        /// it.
        /// </summary>
        public EffectProfileCommon(TechniqueFX technique)
        {
            this.technique = technique;
        }

        public Asset Asset
        {
            get { return asset; }
            set { asset = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public IList<ColladaImage> Images
        {
            get { return images; }
        }

        public IList<NewParam> NewParams
        {
            get { return newParams; }
        }

        public TechniqueFX Technique
        {
            get { return technique; }
        }
    }
}
