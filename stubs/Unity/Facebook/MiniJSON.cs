// Stand-in for the Facebook SDK's MiniJSON: the game only imports the namespace (which also makes namespace Facebook exist) and calls nothing in it.
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
