/*
 * Button that displays a condition block. SetElement copies the given block's content but keeps
 * this button's own true and false arrows, and shows the source block's label.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;




public class ConditionBlockButton : MonoBehaviour
{
    Text label;
    public IfBlock element = new IfBlock();
    // Use this for initialization
    void Awake () {
        label = this.GetComponentsInChildren<Text>()[0];   
    }
    
    
    public void SetElement(IfBlock _element)
    {
        element = _element.GetCopy(element.trueArrow,element.falseArrow);
        label.text = _element.GetLabel();
    }
}
