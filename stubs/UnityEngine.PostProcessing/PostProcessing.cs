// Stand-in for UnityEngine.PostProcessing (Post Processing Stack v1, engine placeholder): the behaviour holds the profile it
// is given; no image effects are rendered.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingProfile : ScriptableObject
	{
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
