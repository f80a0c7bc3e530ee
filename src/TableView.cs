using System;
using UnityEngine;

/// <summary>
/// A list of cells, the children Cell0, Cell1, ... (copies of the template cell "Cell" when the layout
/// has one); UpdateCell fills one. NGUI delivers here a click on anything inside a cell, passed on as
/// OnTouch(cell index, button name), and after registerButtonDrag a press and a release there, as
/// OnDragStart and OnDragEnd.
/// </summary>
public class TableView : MonoBehaviour
{
    public Action<int> UpdateCell;
    public Action<int, string> OnTouch;
    public Action<int, string> OnDragStart;
    public Action<int, string> OnDragEnd;

    int cellNumber;
    int cellsMade;
    bool dragRegistered;

    public void setCellNumber(int number)
    {
        cellNumber = number;
    }

    // Shows and fills the first cellNumber cells and hides the others.
    public void Reload()
    {
        for (int i = 0; i < Math.Max(cellNumber, cellsMade); i++)
        {
            getCellAtIndex(i).gameObject.SetActive(i < cellNumber);
            if (i < cellNumber && UpdateCell != null)
            {
                UpdateCell(i);
            }
        }
    }

    // A missing cell is made from the layout's template cell, the child "Cell", when there is one.
    public Transform getCellAtIndex(int index)
    {
        cellsMade = Math.Max(cellsMade, index + 1);
        Transform template = child("Cell");
        if (template != null && child("Cell" + index) == null)
        {
            GameObject cell = (GameObject)Instantiate(template.gameObject);
            cell.name = "Cell" + index;
            cell.transform.parent = transform;
        }
        return transform.FindChild("Cell" + index);
    }

    // The child of that name, or null: unlike FindChild, this creates nothing.
    Transform child(string name)
    {
        return Array.Find(gameObject.GetComponentsInChildren<Transform>(), t => t.parent == transform && t.name == name);
    }

    public void UpdateCellAtIndex(int index)
    {
        UpdateCell(index);
    }

    // Every cell is live here; there is no clipped view to move.
    public void ScrollAtIndex(int index)
    {
    }

    public void registerButtonDrag()
    {
        dragRegistered = true;
    }

    void OnClick(GameObject button)
    {
        if (OnTouch != null)
        {
            OnTouch(cellIndexOf(button), button.name);
        }
    }

    void OnPress(GameObject button, bool pressed)
    {
        Action<int, string> handler = pressed ? OnDragStart : OnDragEnd;
        if (dragRegistered && handler != null)
        {
            handler(cellIndexOf(button), button.name);
        }
    }

    int cellIndexOf(GameObject button)
    {
        Transform t = button.transform;
        while (t.parent != transform)
        {
            t = t.parent;
        }
        return int.Parse(t.name.Substring("Cell".Length));
    }
}
