// Stand-in for Boo.Lang's List<T> (Boo.Lang): the growable list LevelClearDialog builds and adds to.
namespace Boo.Lang
{
	public class List<T> : System.Collections.Generic.List<T>
	{
	}
}
