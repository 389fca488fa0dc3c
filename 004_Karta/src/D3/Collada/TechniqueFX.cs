/*
 * Effect technique identified by a fixed sid. It carries optional asset data and an ordered shader
 * list, such as PhongShader entries, that starts empty.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class TechniqueFX : IColladaAsset
    {
        private readonly string sid;
        private Asset asset;

        private List<IShader> shaders = new List<IShader>();

        public TechniqueFX(string sid)
        {
            this.sid = sid;
        }

        public string Sid
        {
            get { return sid; }
        }

        public Asset Asset
        {
            get { return asset; }
            set { asset = value; }
        }

        public IList<IShader> Shaders
        {
            get { return shaders; }
        }
    }
}
