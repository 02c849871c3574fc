// Replacement for the Spine runtime's Event, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
namespace Spine
{
	public class Event
	{
	}
}
