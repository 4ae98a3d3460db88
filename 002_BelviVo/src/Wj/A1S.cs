namespace Wj
{
    /// <summary>
    /// Native rotated box record: centre, size and angle in degrees.
    /// </summary>
    public struct A1S
    {
        public Qwb zcD;
        public qwA fcj;
        public float Ocu;
    }
}
