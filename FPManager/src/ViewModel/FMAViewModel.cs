namespace FPManager.ViewModel
{
    /// <summary>
    /// The data context of FingerSwipeView. The view binds none of its own properties to it, so it
    /// holds no state.
    /// </summary>
    public class FMAViewModel
    {
    }
}
