namespace LanraVia.Packages
{
    public class QvFiles
    {
        public delegate void DeserialiseDelegate();

        public class File
        {
        }

        public class FileList
        {
        }

        public class MapsForge
        {
        }

        public class QvFilesManager
        {
        }

        public class QvShopCommercialMaps
        {
        }

        public class Server
        {
        }
    }
}
