namespace CyreLor
{
    /// <summary>
    /// One perspective and two orthographic camera modes; Perspective is zero, the default.
    /// </summary>
    public enum CameraMode
    {
        Perspective,
        Ortographic90,
        Ortographic45
    }
}
