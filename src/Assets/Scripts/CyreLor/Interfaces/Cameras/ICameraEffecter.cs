/*
 * Reports whether the camera is zoomed and exposes its ZoomFOV value.
 */
namespace CyreLor
{
	public interface ICameraEffecter : ISubscriber
	{
		bool InZoom  { get; }
		Clamper ZoomFOV  { get; }
	}
}
