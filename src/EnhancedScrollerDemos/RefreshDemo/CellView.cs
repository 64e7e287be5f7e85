using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace EnhancedScrollerDemos.RefreshDemo
{
    public class CellView : EnhancedScrollerCellView
    {
        private CellData _data;

        public UnityEngine.UI.Text CellText;

        public RectTransform RectTransform
        {
            // Looked up on every access rather than cached.
            get { return gameObject.GetComponent<RectTransform>(); }
        }

        public void SetCellData(CellData data)
        {
            _data = data;
            // Refreshing right after storing the data keeps the text in step when a recycled cell
            // gets a new row.
            RefreshCellView();
        }

        /// <summary>
        /// This function is called when the view should update itself with the information from the data
        /// </summary>
        public override void RefreshCellView()
        {
            // Needs SetCellData to have run first, or _data is null here.
            CellText.text = _data.Text;
        }
    }
}
