namespace SylaNor.Maps.World.Draw
{
    public enum eDrawGroup
    {
        EditInMap,
        EditInMap2
    }
}
