namespace Wj
{
    public enum Meshmodes
    {
        GpuIncrementalTriangulationMesh
    }
}
