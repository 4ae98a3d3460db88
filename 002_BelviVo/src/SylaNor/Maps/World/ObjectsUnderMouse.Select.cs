using System.Collections.Generic;
using LanraVia.Db;

namespace SylaNor.Maps.World
{
    public partial class ObjectsUnderMouse
    {
        /// <summary>
        /// Makes a mark chosen from a menu the object under the mouse of the map window.
        /// </summary>
        public IMarkEx SelectMark(object mapWindow, IMarkEx mark)
        {
            if (mark == null)
                return null;
            _found = new List<IMarkEx> { mark };
            OnFoundObjects?.Invoke(_found);
            return mark;
        }
    }
}
