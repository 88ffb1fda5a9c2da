using UnityEngine;
using UnityEngine.UI;

// A grid's layout: the padding around it, the size of a cell and the space between cells.
public class GridInfo
{
    public RectOffset padding = new RectOffset();
    public Vector2 cellSize;
    public Vector2 spacing;
}

namespace ZenmeNia
{
    // A scroll list of buttons: the grid that holds and lays out its buttons.
    public class TallenorScrollControl : MonoBehaviour
    {
        public TallenorGridGroup GridGroup;

        public ScrollRect ScrollRect
        {
            get { return GetComponent<ScrollRect>(); }
        }

        // Fits the grid's height to its rows of buttons and puts the list back at its start.
        public void InitSize()
        {
            GridLayoutGroup grid = GridGroup.GetComponent<GridLayoutGroup>();
            RectTransform rect = (RectTransform)GridGroup.transform;
            int columns = Mathf.Max(1, (int)((rect.sizeDelta.x - grid.padding.left - grid.padding.right + grid.spacing.x) / (grid.cellSize.x + grid.spacing.x)));
            int rows = (rect.childCount + columns - 1) / columns;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, grid.padding.top + grid.padding.bottom + rows * (grid.cellSize.y + grid.spacing.y));
            UpdateGridNoAnction();
        }

        // Puts the list at its start and lays its buttons out at once, with no move.
        public void UpdateGridNoAnction()
        {
            LeanTween.cancel(GridGroup.gameObject);
            GridGroup.transform.localPosition = Vector3.zero;
            GridGroup.GetComponent<GridLayoutGroup>().SetLayoutVertical();
        }

        public void SetGridEnable(bool enable)
        {
            GridGroup.GetComponent<GridLayoutGroup>().enabled = enable;
        }

        // Removes every button of the list.
        public void Clear()
        {
            GridGroup.transform.RemoveAllChildren();
        }
    }

    // The grid of a scroll list, laid out by its GridLayoutGroup.
    public class TallenorGridGroup : MonoBehaviour
    {
        public void SetInfo(GridInfo info)
        {
            GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
            grid.padding = info.padding;
            grid.cellSize = info.cellSize;
            grid.spacing = info.spacing;
        }
    }
}
