using BelviVo.UI;

namespace SylaNor.Maps.World.Draw
{
    public partial class DeletePoints
    {
        public DeletePoints(StatusButton button, DrawManager manager)
        {
            _button = button;
            _manager = manager;
        }
    }
}
