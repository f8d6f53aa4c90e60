/*
 * Shows one action block on a button: SetElement keeps a copy and writes its label and MP cost
 * into the first two child Text components, found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionBlockButton : MonoBehaviour
{
    Text label;
    Text mp;

    public ActionBlock element = new ActionBlock();


    void Awake()
    {
        Text[] texts = GetComponentsInChildren<Text>();
        label = texts[0];
        mp = texts[1];
    }

    public void SetElement(ActionBlock _element) {
        element = _element.GetCopy();
        label.text = _element.GetLabel();

        string mpStr = _element.mp.ToString();

        // Enemy targets show fixed cost text instead.
        if (_element.target == "enemy") {
            mpStr = "5-10";
        }
        if (_element.target == "enemy_castle") {
            mpStr = "10";
        }

        mp.text = mpStr;
    }
}
