// Stand-in for the UIAnimator store asset: the component whose enabled flag starts a UI animation.
namespace UIAnimatorCore
{
	public class UIAnimator : UnityEngine.MonoBehaviour { }
}
