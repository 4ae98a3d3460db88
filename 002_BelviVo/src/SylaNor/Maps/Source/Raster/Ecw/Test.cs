/*
 * Keeps the first Test ever constructed in a static field and ignores any later ones.
 */
using System.Net.Http;
using SylaNor.Maps;

namespace SylaNor.Maps.Source.Raster.Ecw
{
    public class Test
    {
        static Test instance;
        public Test()
        {
            if (instance != null)
                return;
            instance = this;
        }
    }
}
