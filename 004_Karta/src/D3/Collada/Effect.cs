/*
 * An effect holds its profiles plus image and parameter lists. The constructor seeds the profile
 * list with the one profile it receives, so Profiles starts with one entry even when that argument
 * is null.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Effect : ColladaAsset
    {
        private List<ColladaImage> images = new List<ColladaImage>();
        private List<NewParam> newParams = new List<NewParam>();

        private List<IEffectProfile> profiles = new List<IEffectProfile>();

        public Effect(string id, IEffectProfile profile)
        {
            Id = id;
            profiles.Add(profile);
        }

        public IList<ColladaImage> Images
        {
            get { return images; }
        }

        public IList<NewParam> NewParams
        {
            get { return newParams; }
        }

        public IList<IEffectProfile> Profiles
        {
            get { return profiles; }
        }
    }
}
