/*
 * Declares a class whose two constructors accept strings but store nothing.
 */
using System;

namespace LanraVia.Portal.OSM
{
    public class poigroup
    {
        public poigroup(String group)
        {
        }

        public poigroup(String name, String description, String kv)
        {

        }
    }
}
