/*
 * Help popup that explains a command: ViewThisPanel sets TeachMode, shows the panel and looks up
 * the text for the given button label, and the close button hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class TeachModeController : MonoBehaviour {

    public Button CloseButton;

    [SerializeField]
    Text commandText;

    public bool TeachMode;

    // Use this for initialization
    void Start () {
        EventSetting();
    }
    
    /// <summary>
    /// Start runs the first time the object is enabled, so the close handler is attached only once
    /// the panel has first been active.
    /// </summary>
    void EventSetting()
    {
        CloseButton.OnClickAsObservable().Subscribe(_=>{
            PushCloseButton();
        });
    }

    void PushCloseButton()
    {
        this.gameObject.SetActive(false);
    }

    public void ViewThisPanel(string _label)
    {
        TeachMode = true;
        this.gameObject.SetActive(true);        
        commandText.text = GetCommandText(_label);
    }

    /// <summary>
    /// Matches the exact label shown on a block button, including the line break between its two
    /// parts. Ranged labels match only at the values written here, such as 0-50% or 1-2. Any label
    /// without a case, including one with a changed range, gets an empty string.
    /// </summary>
    string GetCommandText(string _label)
    {
        switch(_label){
            case "攻撃":
            return "・敵兵を攻撃\n・敵兵が戦闘不能：敵城を攻撃\n・城を攻撃してくる敵に効果的";

            case "敵兵\n攻撃":
            return "・敵兵を攻撃\n・敵兵が戦闘不能：待機\n・城を攻撃してくる敵に効果的";

            case "敵城\n攻撃":
            return "・そのままさ\n・城HPが劣勢の場合に効果的";

            case "防御":
            return "・ダメージを90%下げる\n・兵士を攻撃してくる敵に効果的";
            

            case "攻撃\n強化":
            return "・攻撃力を10%上昇する\n・攻撃力は戦闘不能になっても引き継がれる";
            

            case "城HP\n優勢":
            return "・自分の城HP>敵城のHP\n・逃げ切りたいときに効果的";
            

            case "城HP\n劣勢":
            return "・自分の城HP<敵城のHP";
            

            case "城HP\n均衡":
            return "・自分の城HP=敵城のHP";
            

            case "HP\n0-50%":
            return "・HPが範囲内にある(数値変更可能)\n・防御と組み合わせればやられたくないときに効果的";
            

            case "敵の行動\n攻撃":
            return "・直前の敵の行動が攻撃";
            

            case "敵の行動\n兵攻撃":
            return "・直前の敵の行動が敵兵攻撃";
            

            case "敵の行動\n城攻撃":
            return "・直前の敵の行動が敵城攻撃";


            case "敵の行動\n防御":
            return "・直前の敵の行動が防御";
            

            case "敵の行動\n攻撃強化":
            return "・直前の敵の行動が攻撃強化";
            

            case "時間\n0-50%":
            return "・時間が範囲内にある(数値変更可能)\n・ビックリマンも使っている";
            

            case "敵兵HP\n0-50%":
            return "・敵兵HPが範囲内にある(数値変更可能)";
            

            case "敵城HP\n0-50%":
            return "・敵城HPが範囲内にある(数値変更可能)";
            

            case "自城HP\n0-50%":
            return "・自城HPが範囲内にある(数値変更可能)";
            

            case "LIFE\n1-2":
            return "・LIFEが範囲内にある(数値変更可能)\n (LIFEは兵士が倒されると減少)";
            

            case "敵兵LIFE\n1-2":
            return "・敵兵LIFEが範囲内にある(数値変更可能)\n (LIFEは兵士が倒されると減少)";
        }

        return string.Empty;
    }
}
