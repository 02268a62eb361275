/*
 * Base MonoBehaviour that builds a CellGrid through Generate on Start, rebuilds it whenever the
 * Dash button is pressed, and draws it in the Scene view.
 */
using UnityEngine;

public abstract class CellGridRenderer : MonoBehaviour
{
    protected abstract CellGrid CellGrid { get; }

    protected abstract void Generate();

    protected virtual void Start()
    {
        Generate();
    }

    protected virtual void Update()
    {
        if (Input.GetButtonDown("Dash"))
        {
            Generate();
        }
    }

    protected void OnDrawGizmos()
    {
        if (CellGrid != null && CellGrid.Cells != null)
        {
            for (int column = 0; column < CellGrid.Columns; column++)
            {
                for (int row = 0; row < CellGrid.Rows; row++)
                {
                    // Each cell is drawn as a unit cube at its column and row: black for 1 and
                    // white for anything else.
                    Gizmos.color = CellGrid.Cells[column, row] == 1 ? Color.black : Color.white;
                    Gizmos.DrawCube(new Vector2(column, row), Vector2.one);
                }
            }
        }
    }
}
