/*
 * Builds each scene and prefab as a tree of GameObjects and sets the scripts' serialized fields by
 * reflection. Register maps the scene and prefab names to the builder methods, so it must run
 * before Engine.Launch looks a scene up by name. Engine.Build calls a scene builder and holds back
 * Awake until the builder returns, so every Wire in a builder lands before any script's Awake.
 * Buttons and labels are named after the field that holds them, and Shell finds them by that name.
 * A button placed under a panel is hidden from Shell and Engine.Click whenever that panel is
 * inactive, because both check activeInHierarchy.
 */
using System;
using System.Reflection;
using Purchasing;
using Suriyun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What each scene and prefab file would hold, built in code as the engine builds it from the
/// file: the objects the scripts are wired to, named after the fields that hold them, with the
/// scripts placed on them and their fields set. Missing art is a blank placeholder.
/// </summary>
public static class Scenes
{
    // --test: MainSystem's Test field, as a test build of the Main scene has it.
    public static bool Test = false;

    /// <summary>
    /// The eight directions run clockwise from up, as indices 0-7; CraftScene and
    /// CommandButtonContainer also use the array's length of 8 as the number of arrow slots.
    /// </summary>
    static readonly string[] ARROW_LABELS = { "↑", "↗", "→", "↘", "↓", "↙", "←", "↖" };

    /// <summary>
    /// Registering a name again replaces the earlier entry, because both registries are
    /// dictionaries keyed by name.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Title", TitleScene);
        Engine.RegisterScene("Tutorial", TutorialScene);
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Battle", BattleScene);
        Engine.RegisterScene("Craft", CraftScene);
        Engine.RegisterPrefab("Prefabs/Main/QuestPanel", QuestPanel);
        Engine.RegisterPrefab("Prefabs/Craft/CommandButtonContainer", CommandButtonContainer);
        Engine.RegisterPrefab("Prefabs/Craft/ActionButton", ActionButton);
        Engine.RegisterPrefab("Prefabs/Craft/ConditionButton", ConditionButton);
    }

    static void TitleScene()
    {
        TitleMainSystem title = Add<TitleMainSystem>("TitleMainSystem", null);
        // A null parent makes the button a root object, so it stays visible to Shell unless it is
        // deactivated itself.
        WireButton(title, "StartButton", null, "スタート");
        WireButton(title, "SkipTutorialButton", null, "チュートリアルをスキップ");
    }

    static void TutorialScene()
    {
        TutorialMainSystem tutorial = Add<TutorialMainSystem>("TutorialMainSystem", null);
        // Wire returns the value it stores, so the message box can be used again as the text
        // button's parent.
        TextController text = Wire(tutorial, "textController", MessageBox());
        WireButton(tutorial, "TextButton", text.gameObject, "▼");
        // RepeatButton and GoToCraftButton are children of this panel, so deactivating it hides
        // both from Shell and makes Engine.Click ignore them.
        GameObject repeat = Wire(tutorial, "RepeatPanel", new GameObject("RepeatPanel"));
        WireButton(tutorial, "RepeatButton", repeat, "もう一度");
        WireButton(tutorial, "GoToCraftButton", repeat, "AIを作る");
        Wire(tutorial, "clickImage", ClickImage().gameObject);
        // WireButton returns the Button, so the view script goes onto the same object that the
        // field holds.
        WireButton(tutorial, "SkipTutorialButton", null, "スキップ").gameObject.AddComponent<TutorialSkipButtonView>();
    }

    static void MainScene()
    {
        MainSystem main = Add<MainSystem>("MainSystem", null);
        // Wire is generic, so this stores the current value of Test in the bool field.
        Wire(main, "Test", Test);
        GameObject window = Wire(main, "TutorialWindow", new GameObject("TutorialWindow"));
        WireButton(main, "TutorialBattleButton", window, "チュートリアル対戦");
        WireButton(main, "CraftButton", null, "AI作成");
        // The empty label makes Shell show this button with no text after its name.
        WireButton(main, "EnemyCraftModeButton", null, string.Empty);
        WireButton(main, "DataResetButton", null, "データリセット");
        WireButton(main, "TutorialButton", null, "チュートリアル");
        WireButton(main, "HighSpeedBattleModeButton", null, "一括対戦");
        WireButton(main, "SkipTutorialButton", null, "スキップ").gameObject.AddComponent<TutorialSkipButtonView>();
        WireButton(main, "HelpBattleButton", null, "お助け");
        WireButton(main, "ReviewButton", null, "レビュー");
        // The inner Add makes the controller's object, and the outer Wire stores that same
        // component in MainSystem.
        BattleButtonController battleButtons = Wire(main, "battleButtonController", Add<BattleButtonController>("battleButtonController", null));
        Wire(battleButtons, "BattleButtonParentPanel", Child("BattleButtonParentPanel", battleButtons.gameObject));

        ShopPanelController shop = Wire(main, "shopPanelController", Add<ShopPanelController>("shopPanelController", null));
        WireButton(shop, "CloseButton", shop.gameObject, "閉じる");
        // BuyButton is left out of MainSystem's fields; it only reports back through the two
        // listeners below.
        PurchaseButton buy = MakeButton("BuyButton", shop.gameObject, "購入").gameObject.AddComponent<PurchaseButton>();
        buy.onPurchaseComplete.AddListener(main.PushPurchaseComplete);
        buy.onPurchaseFailed.AddListener(main.PushPurchaseFailed);

        CommandgetController commandget = Wire(main, "commandgetController", Add<CommandgetController>("commandgetController", null));
        WireButton(commandget, "CloseButton", commandget.gameObject, "閉じる");
        Wire(commandget, "clearCount", Label("clearCount", commandget.gameObject, string.Empty));
        Wire(commandget, "mainSystem", main);

        HelpBattleController help = Wire(main, "helpBattleController", Add<HelpBattleController>("helpBattleController", null));
        Wire(help, "mainSystem", main);
        WireButton(help, "CloseButton", help.gameObject, "閉じる");
        // Many names the five buttons BattleButton[0] to BattleButton[4] and returns them as an
        // array, which Wire stores.
        Wire(help, "BattleButton", Many("BattleButton", 5, _name => MakeButton(_name, help.gameObject, "対戦")));

        GameObject complete = Wire(main, "CompletePanel", new GameObject("CompletePanel"));
        WireButton(main, "CompletePanelCloseButton", complete, "閉じる");
    }

    static void BattleScene()
    {
        BattleMainSystem battle = Add<BattleMainSystem>("BattleMainSystem", null);
        WireButton(battle, "BackButton", null, "戻る");
        WireButton(battle, "PauseButton", null, "一時停止");
        WireButton(battle, "NormalSpeedButton", null, "通常");
        WireButton(battle, "Speed2Button", null, "x8");
        WireButton(battle, "GoToAIBuildButton", null, "AI作成");
        // No field holds this label; the CPUName script on it is all that uses it.
        Label("CPUName", null, string.Empty).gameObject.AddComponent<CPUName>();
        Wire(battle, "TurnText", Label("TurnText", null, string.Empty));
        foreach (string field in new string[] { "CommandTextList", "LifeTextList", "GetUpCountText", "HPText", "MPText", "ATText", "CastleHPText" })
        {
            // Each field gets a two-element array, one entry per side, named for example HPText[0]
            // and HPText[1].
            Wire(battle, field, Many(field, 2, _name => Label(_name, null, string.Empty)));
        }
        foreach (string field in new string[] { "HPSliderList", "MPSliderList", "CastleHPSliderList" })
        {
            Wire(battle, field, Many(field, 2, _name => Add<Slider>(_name, null)));
        }
        // Five labels are parented to null, so Shell lists them as root texts, not as button
        // labels.
        Wire(battle, "animatorController", Many("animatorController", 2, _name => Add<AnimatorController>(_name, null)));
        Wire(battle, "aiRoutePanelController", Add<AIRoutePanelController>("aiRoutePanelController", null));

        GameObject result = Wire(battle, "ResultPanel", new GameObject("ResultPanel"));
        Wire(battle, "ResultText", Label("ResultText", result, string.Empty));
        WireButton(battle, "RestartButton", result, "もう一度");
        WireButton(battle, "ReviewButton", result, "レビュー");
        Wire(battle, "TutorialPanel", new GameObject("TutorialPanel"));

        TextController text = Wire(battle, "textController", MessageBox());
        WireButton(battle, "TextButton", text.gameObject, "▼");
        GameObject repeat = Wire(battle, "RepeatPanel", new GameObject("RepeatPanel"));
        WireButton(battle, "CraftButton", repeat, "AIを作る");
        WireButton(battle, "SkipButton", repeat, "スキップ");
    }

    static void CraftScene()
    {
        CraftMainSystem craft = Add<CraftMainSystem>("CraftMainSystem", null);
        // The field holds the GameObject, not the Image, so Wire stores the Image's gameObject.
        Wire(craft, "BackGroundPanel", Add<Image>("BackGroundPanel", null).gameObject);
        WireButton(craft, "ResetButton", null, "リセット");
        WireButton(craft, "BackButton", null, "戻る");
        WireButton(craft, "MoveModeButton", null, "移動モード");
        Wire(craft, "clickImage", ClickImage().gameObject);
        TextController text = Wire(craft, "textController", MessageBox());
        WireButton(craft, "TextButton", text.gameObject, "▼");
        AIContainerController container = Wire(craft, "aIContainerController", Add<AIContainerController>("aIContainerController", null));
        SettingPanelController setting = Wire(craft, "settingPanelController", Add<SettingPanelController>("settingPanelController", null));
        CommandSettingController command = Wire(craft, "commandSettingController", Add<CommandSettingController>("commandSettingController", null));
        ArrowSettingController arrow = Wire(craft, "arrowSettingController", Add<ArrowSettingController>("arrowSettingController", null));
        ParamSettingController param = Wire(craft, "paramSettingController", Add<ParamSettingController>("paramSettingController", null));

        Wire(container, "mainSystem", craft);
        Wire(container, "BlockTablePanel", Child("BlockTablePanel", container.gameObject));
        Wire(container, "settingPanelController", setting);
        Wire(container, "commandSettingController", command);
        Wire(container, "arrowSettingController", arrow);
        Wire(container, "paramSettingController", param);
        // movePanel and the other fields set directly below are assigned as members, without
        // reflection; only the fields set through Wire need the reflection lookup.
        container.movePanel = Child("movePanel", container.gameObject);
        // The order must match ARROW_LABELS: index 0 is UpButton with "↑", index 2 is RightButton
        // with "→", index 7 is UpLeftButton with "↖".
        string[] moves = { "UpButton", "UpLightButton", "RightButton", "DownRightButton", "DownButton", "DownLeftButton", "LeftButton", "UpLeftButton" };
        for (int i = 0; i < moves.Length; i++)
        {
            WireButton(container, moves[i], container.movePanel, ARROW_LABELS[i]);
        }

        WireButton(setting, "CommandSettingButton", setting.gameObject, "コマンド");
        WireButton(setting, "ParamSettingButton", setting.gameObject, "パラメータ");
        WireButton(setting, "ArrowSettingButton", setting.gameObject, "矢印");
        WireButton(setting, "DeleteButton", setting.gameObject, "削除");
        WireButton(setting, "CloseButton", setting.gameObject, "閉じる");
        // Here the command controller goes into a field named commandSettingPanel; Wire matches
        // the field by that exact name.
        Wire(setting, "commandSettingPanel", command);
        Wire(setting, "paramSettingController", param);
        Wire(setting, "arrowSettingController", arrow);

        Wire(command, "mainSystem", craft);
        WireButton(command, "ActionSelectButton", command.gameObject, "行動");
        WireButton(command, "IfSelectButton", command.gameObject, "条件");
        WireButton(command, "CloseButton", command.gameObject, "閉じる");
        WireButton(command, "TeachModeButton", command.gameObject, "詳細モード");
        Wire(command, "BlackPanel", Child("BlackPanel", command.gameObject));
        Wire(command, "ActionButtonParentPanel", Child("ActionButtonParentPanel", command.gameObject));
        Wire(command, "ConditionButtonParentPanel", Child("ConditionButtonParentPanel", command.gameObject));
        Wire(command, "paramSettingController", param);
        // The teach controller is a child of the command object, so it is hidden whenever that
        // object is inactive.
        TeachModeController teach = Add<TeachModeController>("teachModeController", command.gameObject);
        command.teachModeController = teach;
        teach.CloseButton = MakeButton("CloseButton", teach.gameObject, "閉じる");
        Wire(teach, "commandText", Label("commandText", teach.gameObject, string.Empty));

        // The arrow buttons, in position order within each group.
        foreach (string tag in new string[] { "TrueArrow", "FalseArrow" })
        {
            GameObject group = Child(tag + "Panel", arrow.gameObject);
            foreach (string label in ARROW_LABELS)
            {
                // All eight buttons in a group share the name of the tag, so Shell tells them
                // apart as TrueArrow#0 to TrueArrow#7 (FalseArrow likewise) while they are active.
                MakeButton(tag, group, label).gameObject.tag = tag;
            }
        }
        WireButton(arrow, "DecideButton", arrow.gameObject, "決定");

        WireButton(param, "DecideButton", param.gameObject, "決定");
        WireButton(param, "MaxUpButton", param.gameObject, "最大+");
        WireButton(param, "MaxDownButton", param.gameObject, "最大-");
        WireButton(param, "MinUpButton", param.gameObject, "最小+");
        WireButton(param, "MinDownButton", param.gameObject, "最小-");
        param.tConter = Label("tConter", param.gameObject, string.Empty);
        param.tMaxValue = Label("tMaxValue", param.gameObject, string.Empty);
        param.tMinValue = Label("tMinValue", param.gameObject, string.Empty);
    }

    // The stage button: its label is the panel's first Text, the stage name.
    static GameObject QuestPanel()
    {
        GameObject panel = new GameObject("QuestPanel");
        // The button is the panel's first child, so its Label Text comes before clearText and
        // notClearText among the panel's Texts.
        BattleButtonScript script = MakeButton("QuestButton", panel, string.Empty).gameObject.AddComponent<BattleButtonScript>();
        Wire(script, "clearText", Label("clearText", panel, "クリア").gameObject);
        Wire(script, "notClearText", Label("notClearText", panel, "未クリア").gameObject);
        return panel;
    }

    // A Craft cell: its button and eight arrow images in positions 0-7.
    static GameObject CommandButtonContainer()
    {
        GameObject cell = new GameObject("CommandButtonContainer");
        CommandButtonContainerController container = cell.AddComponent<CommandButtonContainerController>();
        container.commandButton = MakeButton("commandButton", cell, string.Empty);
        container.commandButton.gameObject.AddComponent<CommandButtonView>();
        // The arrow sprites are fresh blank Sprite objects.
        Wire(container, "trueArrow", new Sprite());
        Wire(container, "falseArrow", new Sprite());
        for (int i = 0; i < ARROW_LABELS.Length; i++)
        {
            // The eight arrow Images share the name and tag "Arrow"; there are as many as
            // ARROW_LABELS has entries.
            Add<Image>("Arrow", cell).gameObject.tag = "Arrow";
        }
        return cell;
    }

    // Label, then the MP cost.
    static GameObject ActionButton()
    {
        Button button = MakeButton("ActionButton", null, string.Empty);
        // MakeButton has already added the "Label" child, so MP is the second Text under the
        // button.
        Label("MP", button.gameObject, string.Empty);
        button.gameObject.AddComponent<ActionBlockButton>();
        return button.gameObject;
    }

    static GameObject ConditionButton()
    {
        Button button = MakeButton("ConditionButton", null, string.Empty);
        button.gameObject.AddComponent<ConditionBlockButton>();
        return button.gameObject;
    }

    //******************** Scene parts ********************************

    static GameObject Child(string _name, GameObject _parent)
    {
        // Every object built here goes through Child, so its name is the field name or label given
        // to it.
        GameObject gameObject = new GameObject(_name);
        // With false, the child keeps its local position instead of its world position; with a
        // null parent the object stays a root.
        if (_parent != null) gameObject.transform.SetParent(_parent.transform, false);
        return gameObject;
    }

    static T Add<T>(string _name, GameObject _parent) where T : Component
    {
        return Child(_name, _parent).AddComponent<T>();
    }

    static Text Label(string _name, GameObject _parent, string _text)
    {
        // The Text goes on a new object of its own, so the label can be found by name and parented
        // like any other object.
        Text text = Add<Text>(_name, _parent);
        text.text = _text;
        return text;
    }

    // An Image, a Button and a child Text.
    static Button MakeButton(string _name, GameObject _parent, string _label)
    {
        // The Image goes on before the Button, and the label is a child named "Label", which
        // Shell's Texts leaves out because its parent has a Button.
        GameObject gameObject = Child(_name, _parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        Label("Label", gameObject, _label);
        return button;
    }

    static Image ClickImage()
    {
        Image image = Add<Image>("clickImage", null);
        // ImageBlink goes on the same object as the Image.
        image.gameObject.AddComponent<ImageBlink>();
        return image;
    }

    static TextController MessageBox()
    {
        TextController text = Add<TextController>("textController", null);
        // uiText is a child of the box, so hiding the box hides the text and the TextButton placed
        // under it.
        text.uiText = Label("uiText", text.gameObject, string.Empty);
        return text;
    }

    static T[] Many<T>(string _field, int _count, Func<string, T> _make)
    {
        // A count of 0 gives an empty array without calling _make.
        T[] many = new T[_count];
        for (int i = 0; i < _count; i++)
        {
            many[i] = _make(_field + "[" + i + "]");
        }
        return many;
    }

    static Button WireButton(object _owner, string _field, GameObject _parent, string _label)
    {
        // The button object gets the field's name, which is also the NAME that Shell's click
        // command takes.
        return Wire(_owner, _field, MakeButton(_field, _parent, _label));
    }

    // Sets a serialized field, private ones included, as the engine does from the scene file.
    static T Wire<T>(object _owner, string _field, T _value)
    {
        // If no instance field has that exact name, GetField returns null and SetValue throws, so
        // the scene build fails. A value whose type does not fit the field makes SetValue throw an
        // ArgumentException.
        _owner.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(_owner, _value);
        return _value;
    }
}
