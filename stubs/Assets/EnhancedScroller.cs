// Stands in for EnhancedScroller (EnhancedUI.EnhancedScroller): the cell view base class.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        // The scroller calls this when the cell should show its data again.
        public virtual void RefreshCellView() { }
    }
}
