// Stand-in for the Spine runtime types the game's own Spine interfaces name (TextureLoader, Timeline); nothing in the game reads their members.
namespace Spine
{
	public class AtlasPage { }
	public class Skeleton { }
	public class Event { }
}
