namespace SylaNor.Maps.World.Draw
{
    public partial class DrawManager
    {
        public bool Hidden { get; set; }

        public bool IsMouseOver { get; set; }
    }
}
