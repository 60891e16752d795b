using UnityEngine;

namespace FY.UI
{
    /// <summary>
    /// A texture widget laid over the whole screen: the full-screen background whose texture a window swaps
    /// (the draw animation's point/money backgrounds).
    /// </summary>
    public class UIScreen : UITexture
    {
    }
}
