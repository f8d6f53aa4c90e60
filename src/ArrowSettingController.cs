/*
 * Drives the panel where the player picks the true and false arrow directions for one grid block.
 * Init collects the tagged arrow buttons and wires their clicks, SetCurrentBlockNumber picks the
 * block, and ViewThisPanel shows the panel. Each arrow click moves the arrow on that block's
 * CommandButtonContainerController, redraws the allowed choices, and writes the offsets into the
 * AI's IfBlock. The decide button writes them again, recolours the grid through
 * AIContainerController and hides the panel.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArrowSettingController : MonoBehaviour
{
	//AIオブジェクト。ブロックからブロック情報を参照するときにすげ替える
	private AI AIObject;

	//自分が所属しているコンテナントローラー
	private AIContainerController aIContainerController;

	//ArrowSettingPanelにあるArrowのImage(LTR)
	private List<Button> TrueArrowSettingPanelImageList = new List<Button>();
	//ArrowSettingPanelにあるArrowのImage(RTL)
	private List<Button> FalseArrowSettingPanelImageList = new List<Button>();

	//決定ボタン
	[SerializeField]
	private Button DecideButton;

	//注目BlockのNumber
	private int[] currentBlock = new int[2];

	/// <summary>
	/// Walks grandchildren in hierarchy order, and that order fixes each button's direction index
	/// for GetArrow2D; calling it again appends more buttons and subscribes their clicks again.
	/// </summary>
	public void Init(AI _ai, AIContainerController _aIContainerController)
	{
		AIObject = _ai;
		aIContainerController = _aIContainerController;

		foreach (Transform childTransform in transform)
		{
			foreach (Transform childChild in childTransform)
			{
				if (childChild.tag == "TrueArrow")
				{
					TrueArrowSettingPanelImageList.Add(childChild.GetComponent<Button>());
				}
				else if (childChild.tag == "FalseArrow")
				{
					FalseArrowSettingPanelImageList.Add(childChild.GetComponent<Button>());
				}
			}
		}
		EventSetting();
	}

	private void EventSetting()
	{
		var index = 0;
		foreach (var button in TrueArrowSettingPanelImageList)
		{
			// Copy the counter so each lambda keeps its own index; capturing index itself would
			// hand every button the final count.
			var n = index;
			button.OnClickAsObservable().Subscribe(_ => PushSettingArrowButton(n,true));
			index++;
		}

		index = 0;
		foreach (var button in FalseArrowSettingPanelImageList)
		{
			var n = index;
			button.OnClickAsObservable().Subscribe(_ => PushSettingArrowButton(n,false));
			index++;
		}

		DecideButton.OnClickAsObservable().Subscribe(_ => PushDecideButton());
	}

	/// <summary>
	/// Only swaps the AI whose blockList gets written; the button lists and click subscriptions
	/// stay as Init left them.
	/// </summary>
	public void Reset(AI _ai)
	{
		AIObject = _ai;
	}

	private void PushSettingArrowButton(int _n, bool _flag)
	{
		Debug.Log("PushSettingArrowButton");

		// The container may refuse the choice and set the arrow to -1 when the target is off the
		// grid or points back, so the redraw below reads its state rather than _n.
		aIContainerController.
			ButtonListContainer[currentBlock[0], currentBlock[1]].SetNewArrow(_n, _flag, aIContainerController.ButtonListContainer);

		SettingArrowAlpha();

		//空白ブロックにはIfブロックという前提なのでここのキャストは問題ない
		IfBlock ifBlock = AIObject.blockList[AIObject.Getlinear(currentBlock[0], currentBlock[1])] as IfBlock;
		ifBlock.SetArrow(new int[] { 0, 1 }, new int[] { 1, 0 });
		// An unset arrow (-1) becomes the offset {0,0} here, because GetArrow2D falls to its
		// default case.
		ifBlock.trueArrow = aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(true);
		ifBlock.falseArrow = aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(false);

		// The blockList entry is replaced with what GetCopy builds from the two offsets, so later
		// reads of the AI see the new arrows.
		AIObject.blockList[AIObject.Getlinear(currentBlock[0], currentBlock[1])] = ifBlock.GetCopy(ifBlock.trueArrow, ifBlock.falseArrow);//AI側を更新する
	}

	//Decideボタンを押したときに処理
	public void PushDecideButton()
	{
		// Repeats the write from PushSettingArrowButton, so the AI holds the current arrows even
		// when no arrow button was pressed since the panel opened.
		IfBlock ifBlock = AIObject.blockList[AIObject.Getlinear(currentBlock[0],currentBlock[1])] as IfBlock;
		ifBlock.SetArrow(new int[] { 0, 1 }, new int[] { 1, 0 });
		ifBlock.trueArrow = aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(true);
		ifBlock.falseArrow = aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(false);
		
		AIObject.blockList[AIObject.Getlinear(currentBlock[0], currentBlock[1])] = ifBlock.GetCopy(ifBlock.trueArrow, ifBlock.falseArrow);//AI側を更新する
		aIContainerController.SetButtonListColor(currentBlock);
		this.gameObject.SetActive(false);
	}

	//ActionButtonListの状態を見て、不要な矢印を見えないようにする
	public void ViewThisPanel()
	{
		SettingArrowAlpha();

		//カメラから見て中心寄りにArrowSettingPanelを表示
		if (currentBlock[1] < 2)
		{
			transform.localPosition = new Vector3(363.2f, 0f, 0f);
		}
		else
		{
			transform.localPosition = new Vector3(-363.2f, 0f, 0f);
		}

		this.gameObject.SetActive(true);
	}

	//今のPanelの状態から、必要な矢印は不透明に。不要な矢印は非表示に
	private void SettingArrowAlpha()
	{
		int currentTArrow = aIContainerController.
			ButtonListContainer[currentBlock[0], currentBlock[1]].currentTrueArrow;

		int currentFArrow = aIContainerController.
			ButtonListContainer[currentBlock[0], currentBlock[1]].currentFalseArrow;

		for (int i = 0; i < TrueArrowSettingPanelImageList.Count; i++)
		{
			Button arrowButton = TrueArrowSettingPanelImageList[i];
			int t_y = currentBlock[0] + GetArrow2D(i)[0];
			int t_x = currentBlock[1] + GetArrow2D(i)[1];

			// A choice is hidden when its target is off the grid, when the other arrow already
			// uses that direction, or when the target block points back here; for example at
			// (1,1), index 4 targets (2,1), which is hidden if that block's arrow is 0, since
			// {-1,0} leads back to (1,1).
			if (IsOutOfRange(t_y,t_x) || currentFArrow == i || IsCconflict(t_y, t_x))
			{
				arrowButton.gameObject.SetActive(false);
			}
			else
			{
				arrowButton.gameObject.SetActive(true);
				arrowButton.GetComponent<Image>().color = new Color(1, 1, 1, 80 / 255f);
			}
		}


		for (int i = 0; i < FalseArrowSettingPanelImageList.Count; i++)
		{
			Button arrowButton = FalseArrowSettingPanelImageList[i];
			int t_y = currentBlock[0] + GetArrow2D(i)[0];
			int t_x = currentBlock[1] + GetArrow2D(i)[1];

			if (IsOutOfRange(t_y, t_x) || currentTArrow == i || IsCconflict(t_y, t_x))
			{
				arrowButton.gameObject.SetActive(false);
			}
			else
			{
				arrowButton.gameObject.SetActive(true);
				arrowButton.GetComponent<Image>().color = new Color(1, 1, 1, 80 / 255f);
			}
		}

		// Runs after both loops so the chosen arrows end fully opaque instead of faint; -1 means
		// no arrow, so nothing is made opaque.
		if (currentTArrow >= 0)
		{
			TrueArrowSettingPanelImageList[currentTArrow].GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}

		if (currentFArrow >= 0)
		{
			FalseArrowSettingPanelImageList[currentFArrow].GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}
	}

	//引数が範囲外ならTrueを返す
	private bool IsOutOfRange(int _y, int _x)
	{
		if (_y < 0 || _x < 0 || _y >= AI.BLOCK_LINE_MAX || _x >= AI.BLOCK_ROW_MAX)
		{
			return true;
		}
		return false;
	}

	//引数の位置のブロックの矢印が注目ブロックを指しているかチェックする
	private bool IsCconflict(int _y, int _x)
	{
		if (IsOutOfRange(_y, _x))
		{
			return false;
		}


		int currentTArrow = aIContainerController.
			ButtonListContainer[_y, _x].currentTrueArrow;

		int currentFArrow = aIContainerController.
			ButtonListContainer[_y, _x].currentFalseArrow;

		int[] T_Number = new int[2] { _y + GetArrow2D(currentTArrow)[0], _x + GetArrow2D(currentTArrow)[1] };
		if (currentBlock[0] == T_Number[0] &&　currentBlock[1] == T_Number[1])
		{
			return true;
		}
		int[] F_Number = new int[2] { _y + GetArrow2D(currentFArrow)[0], _x + GetArrow2D(currentFArrow)[1] };
		if (currentBlock[0] == F_Number[0] && currentBlock[1] == F_Number[1])
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Maps direction index 0 to 7 to offsets added to the first and second grid coordinate; index
	/// 3 from (2,2) gives (3,3), and any other index, -1 included, gives {0,0}.
	/// </summary>
	private int[] GetArrow2D(int _position)
	{
		switch (_position)
		{
			//左
			case 0:
				return new int[2] { -1, 0 };
			//左上
			case 1:
				return new int[2] { -1, 1 };
			//上
			case 2:
				return new int[2] { 0, 1 };
			//右上
			case 3:
				return new int[2] { 1, 1 };
			//右
			case 4:
				return new int[2] { 1, 0 };
			//右下
			case 5:
				return new int[2] { 1, -1 };
			//下
			case 6:
				return new int[2] { 0, -1 };
			//左下
			case 7:
				return new int[2] { -1, -1 };
			default:
				return new int[2] { 0, 0 };
		}
	}

	//注目ブロックを更新する
	public void SetCurrentBlockNumber(int _y,int _x)
	{
		// Every other method reads currentBlock, so this must run before ViewThisPanel or any
		// button press; until then it is (0,0).
		currentBlock[0] = _y;
		currentBlock[1] = _x;
	}

}
