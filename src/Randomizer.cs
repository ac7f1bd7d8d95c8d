/*
 * Base for components that apply a random variant with Randomize and restore the default with
 * ResetRandomize.
 */
namespace BugAcademy
{
		public abstract class Randomizer : MyMonoBehaviour
		{
				public bool globalRandomizer = true;

				public abstract void Randomize();

				public abstract void ResetRandomize();
		}
}
