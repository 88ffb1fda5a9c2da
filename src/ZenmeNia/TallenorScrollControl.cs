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

        // Removes every button of the list.
        public void Clear()
        {
            foreach (Transform button in GridGroup.transform)
            {
                Destroy(button.gameObject);
            }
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
