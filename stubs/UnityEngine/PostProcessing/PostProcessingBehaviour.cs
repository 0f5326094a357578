// Stand-in for Unity's post-processing stack component (UnityEngine.PostProcessing.PostProcessingBehaviour): no effect is applied.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour { }
}
