using LanraVia.Qmv;
using LanraVia.Db;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Use this if a "simple" property (stored in a variable from qvf db) has changed. Initiates 
    /// fetching from qvf db and redraw. Includes interaction items and freehand stroke itmes
    /// </summary>
    public class SceneElementDrawing : SceneElementSK
    {
        /// <summary>
        /// Style as a labelstyle that may have a fill color, 
        /// </summary>
        SingleStyle style2;
        /// <summary>
        /// Second style, used as a label style that may carry a fill colour.
        /// </summary>
        public SingleStyle Style2
        {
            get => style2;
            set => style2 = value;
        }
        /// <summary>
        /// Entity type here and in QueueDrawingEntity() and in column EntityType in qvf drawing table 
        /// have to correspond. In_progress means - reqeust id is not commited in the db
        /// </summary>
        DrawingEntityType entityType;
        /// <summary>
        /// Must match the values used in QueueDrawingEntity() and the EntityType column of the
        /// drawing table.
        /// </summary>
        public DrawingEntityType EntityType
        {
            get => entityType;
            set => entityType = value;
        }
        #region Constructors
        public SceneElementDrawing() : base()
        {
        }
        #endregion
    }
}
