using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// "01PanelWorlds" (scroll view) with "UIGrid" (WorldGrid, filled with world cards cloned from a
    /// prefab), the labels of the selected world and the shared "LevelGrid" of eight level buttons.
    /// </summary>
    static void BuildWorlds(GameObject ui)
    {
        GameObject panel = Obj("01PanelWorlds", ui);
        Add<UIPanel>(panel);
        Add<UIScrollView>(panel);
        GameObject gridGo = Obj("UIGrid", panel);
        Add<UIGrid>(gridGo);
        WorldGrid worldGrid = Add<WorldGrid>(gridGo);
        worldGrid.grid = gridGo;
        worldGrid.card = BuildWorldCardPrefab();
        worldGrid.selectedWorldName = Label(ui, "label_selected_world");
        worldGrid.selectedWorld3StarsReq = Label(ui, "label_3_stars_req");
        Button(ui, "ButtonPlayLevel", gridGo, "LoadLevelButton");

        GameObject levelGrid = Obj("LevelGrid", ui);
        Add<UIGrid>(levelGrid);
        for (int i = 1; i <= Constants.MAX_LEVELS; i++)
        {
            GameObject holder = Obj("0" + i + ".levelButton_0" + i, levelGrid);
            GameObject buttonGo = Button(holder, "Button", null, "Click");
            LevelButton2 button = Add<LevelButton2>(buttonGo);
            button.levelIndex = i;
            button.worldGrid = gridGo;
            button.label = Label(buttonGo, "Label", "0" + i).gameObject;
            button.starsGrid = Obj("Stars", buttonGo);
            button.starsGridBlack = Obj("StarsBlack", buttonGo);
            for (int s = 1; s <= 3; s++)
            {
                Sprite(button.starsGrid, "0" + s + "Star", "icon_star");
                Sprite(button.starsGridBlack, "0" + s + "Star", "icon_star_black");
            }
            button.icon_lock = Sprite(buttonGo, "icon_lock", "icon_lock").gameObject;
            button.border = Sprite(buttonGo, "border").gameObject;
            button.background = Sprite(buttonGo, "background").gameObject;
            Tween<TweenColor>(button.background);
        }
    }

    /// <summary>The world card prefab: held under an inactive holder, cloned by WorldGrid.</summary>
    static GameObject BuildWorldCardPrefab()
    {
        GameObject holder = Obj("Prefabs", null, false);
        GameObject card = Obj("WorldCard", holder);
        Add<UIButtonScale>(card);
        WorldCard2 wc = Add<WorldCard2>(card);
        Add<UIButtonMessage>(card).functionName = "SelectedCard";
        GameObject body = Obj("Card", card);
        wc.worldName = Label(body, "label_world_name");
        wc.totalStarsLabel = Label(body, "label_level_stars");
        wc.border = Sprite(body, "border").gameObject;
        wc.background = Sprite(body, "background").gameObject;
        wc.lockedSprite = Sprite(body, "sprite_locked", "icon_lock");
        wc.lockedText = Label(body, "label_locked");
        wc.starSprite = Sprite(body, "sprite_star", "icon_star");
        wc.lockedBar = Sprite(body, "sprite_locked_bar");
        return card;
    }
}
