using UnityEngine;

public static partial class SceneBuilder
{
    // One row per tutorial step: number, arrow target (null: the text box), the tap on the target
    // finishes it, the next step follows, it resumes the game, forge stones given on the tap.
    static readonly (int step, string target, bool press, bool next, bool inGame, int stones)[] tutorialSteps = {
        (1, null, false, true, true, 0), (2, null, false, false, true, 0), (20, null, false, true, true, 0),
        (21, null, false, false, true, 0), (3, null, false, false, true, 0),
        (4, "btnPause", false, true, false, 0),
        (5, "000Consumable01/card_item_potion/Button_buy", true, true, false, 0),
        (6, "ItemSlots/SlotsGrid/Slot01", true, true, false, 0),
        (7, "Store/ButtonNext", true, false, true, 0),
        (8, "ItemSlots/SlotsGrid/Slot01", false, false, true, 0),
        (9, "LevelGrid/02.levelButton_02/Button", true, false, false, 0),
        (10, null, false, true, false, 0),
        (11, "00Weapon01/card_item_armor/Button_buy", true, false, false, 0),
        (30, null, false, false, false, 1), (12, null, false, true, false, 0), (13, null, false, true, false, 0),
        (14, null, false, true, false, 0), (15, null, false, true, false, 0), (16, null, false, true, false, 0),
        (17, null, false, false, true, 0),
        (22, null, false, true, false, 0), (23, null, false, true, false, 0), (24, null, false, false, false, 0),
        (25, null, false, true, false, 0), (26, null, false, true, false, 0), (27, null, false, true, false, 0),
        (28, null, false, false, false, 0), (29, null, false, false, false, 0),
        (31, "Store/FreeButtons/ButtonFreeChest", false, false, false, 0),
    };

    /// <summary>
    /// "Tutorial" (TutorialController) with "TutorialPanel" (arrow, text box, the button over the
    /// target), its background, the free gear and skills it lends, and its steps.
    /// </summary>
    static void BuildTutorial(GameObject ui)
    {
        GameObject go = Obj("Tutorial", ui);
        TutorialController tc = Add<TutorialController>(go);
        tc.tutorialPanel = Obj("TutorialPanel", go);
        tc.tutorialBG = Sprite(go, "TutorialBG").gameObject;
        tc.arrow = Sprite(tc.tutorialPanel, "arrow", "tutorial_arrow").gameObject;
        tc.textBox = Button(tc.tutorialPanel, "TextBox", go, "TextBoxButtonClicked");
        Add<UIAnchor>(tc.textBox);
        tc.textBoxBG = Sprite(tc.textBox, "background");
        tc.textBoxLabel = Label(tc.textBox, "label_text");
        tc.textBoxNext = Sprite(tc.textBox, "sprite_next", "tutorial_next");
        tc.button = Button(tc.tutorialPanel, "TutorialButton", go, "TutorialButtonClicked");

        tc.freeWeapon = weaponItems[WeaponCount - 1];
        tc.freeArmor = armorItems[ArmorCount - 1];
        tc.defaultWeapon = weaponItems[0];
        tc.defaultArmor = playerArmors[0];
        tc.freeSkillsItem = new[] { skillItems[1], skillItems[2], skillItems[3] };

        tc.tutorialSteps = new TutorialStep[tutorialSteps.Length];
        for (int i = 0; i < tutorialSteps.Length; i++)
        {
            var row = tutorialSteps[i];
            Transform target = row.target == null ? tc.textBox.transform : Find(row.target).transform;
            TutorialStep step = tc.tutorialSteps[i] = new TutorialStep(target, row.press ? ARROW_DIRECTION.DOWN : ARROW_DIRECTION.UP);
            step.stepNumber = row.step;
            step.topic = row.inGame ? TOPICS.IN_GAME : TOPICS.STORE;
            step.showTextBox = true;
            step.textBoxPos = row.press ? TUTORIAL_TEXTBOX_POS.UP : TUTORIAL_TEXTBOX_POS.MIDDLE;
            step.requireButtonPressToFinish = row.press;
            // A card's buy button moves while the store's item list springs to its section.
            step.possibleMovingTarget = row.target != null && row.target.EndsWith("Button_buy");
            step.callNextStepOnFinish = row.next;
            step.inGameStep = row.inGame;
            step.materialQtAddedOnClick = row.stones;
            step.materialAddedOnClick = ItemForgeCost.UPGRADE_MATERIAL.STONE_01;
            // Step 10's tap gives the gold for the weapon that step 11 has the player buy.
            if (row.step == 10)
                step.currencyAddedOnClick = weaponItems[1].cost;
        }
    }
}
