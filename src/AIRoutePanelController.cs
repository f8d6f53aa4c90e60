using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle screen's view of the player's program: its 4 x 5 cells in the Craft grid's colours,
/// with the route of the turn being replayed marked yellow.
/// </summary>
public class AIRoutePanelController : MonoBehaviour
{
    // The colours AIContainerController gives the Craft grid.
    Color BLOCK_RED = new Color(1f, 0.47843137f, 0.47843137f, 1f);
    Color BLOCK_BLUE = new Color(0.47843137f, 0.47843137f, 1f, 1f);
    Color BLOCK_YELLOW = new Color(1f, 1f, 0.78431374f, 1f);
    Color BLOCK_WHITE = new Color(1f, 1f, 1f, 1.0f);

    AI AIObject;
    Image[,] cellImageList = new Image[AI.BLOCK_LINE_MAX, AI.BLOCK_ROW_MAX];
    List<int[]> previousRoute = new List<int[]>();

    public void Init(string _json)
    {
        AIObject = new AI(_json);
        GameObject commandButtonContainer = (GameObject)Resources.Load("Prefabs/Craft/CommandButtonContainer");
        for (int i = 0; i < AI.BLOCK_LINE_MAX; i++)
        {
            for (int j = 0; j < AI.BLOCK_ROW_MAX; j++)
            {
                GameObject cb = Instantiate(commandButtonContainer);
                CommandButtonContainerController container = cb.GetComponent<CommandButtonContainerController>();
                container.SetNumber(new int[] { i, j });
                cb.transform.SetParent(transform, false);
                container.commandButton.GetComponent<CommandButtonView>().SetText(AIObject.GetBlockList(i, j).GetLabel());
                cellImageList[i, j] = container.commandButton.GetComponent<Image>();
                SetTypeColor(new int[] { i, j });
            }
        }
    }

    /// <summary>
    /// Marks the route's cells ({row, column}) and puts the previous route's back to their type's
    /// colour. A route's last step can leave the grid; that cell is not drawn.
    /// </summary>
    public void ViewDraw(List<int[]> _route)
    {
        previousRoute.ForEach(SetTypeColor);
        previousRoute = _route.FindAll(_cell => _cell[0] >= 0 && _cell[0] < AI.BLOCK_LINE_MAX && _cell[1] >= 0 && _cell[1] < AI.BLOCK_ROW_MAX);
        previousRoute.ForEach(_cell => cellImageList[_cell[0], _cell[1]].color = BLOCK_YELLOW);
    }

    void SetTypeColor(int[] _cell)
    {
        string type = AIObject.GetBlockList(_cell[0], _cell[1]).type;
        Color color = BLOCK_WHITE;
        if (type == "ActionBlock") color = BLOCK_BLUE;
        if (type == "IfBlock") color = BLOCK_RED;
        cellImageList[_cell[0], _cell[1]].color = color;
    }
}
