/*
 * Builds the play screen's Unity objects in code, wires their game components to one another, and
 * then drives them from outside by running engine frames. Build first makes the level menu object,
 * which is active. It hangs everything else under a root that stays inactive until every reference
 * is set, then turns the root on and calls Settle to run frames until input and the boards are
 * idle. Tap and Click each send one input, but only to objects that Reachable lets past any
 * covering screen, and each settles again afterwards. Describe reads the same screens, boards and
 * texts back as a text report, with Rows laying out a board as offset hexagon rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Albevo;
using Albevo.AI;
using Albevo.Data;
using Albevo.Net;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The play screen's scene, built as the scene file would hold it: the objects, their
    /// components and their serialized fields, all woken together when the root is activated.
    /// </summary>
    public class PlayScene
    {
        /// <summary>
        /// Kept so that Settle, Reachable, Tap, Click and Describe can read them; which of these
        /// screen objects are active in the hierarchy is the state those methods go by.
        /// </summary>
        public GameObject Root, SelectScreen, GameScreen, FinishScreen, UnlockScreen, AllFinishScreen, AiIntro, CardMenu, DoubleCards;
        public MenuOrder Menu;
        public CheckFinshed Check;
        public Sixangles Cur, Target;
        public Image Star;
        public Text Steps, Cards, Rank, BestStep;
        public SceneRankNB SceneRank;
        public TipsCardController TipsCards;
        public AchievementModItem Achievements;
        /// <summary>
        /// Build fills this and LevelIndices side by side from ScenesData, and Describe pairs them
        /// by position with Zip, so the two must stay in the same order; Zip drops any extra
        /// entries of the longer list.
        /// </summary>
        public readonly List<string> Levels = new List<string>();
        public readonly List<int> LevelIndices = new List<int>();

        /// <summary>
        /// Only the name carries meaning: the texture is a blank 1×1, and Describe reports the
        /// finish star by its sprite's name.
        /// </summary>
        public static Sprite Art(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// Parents without keeping world position, so the new object takes local coordinates under
        /// the parent. Under the inactive root, a component added here gets no Awake or OnEnable
        /// until the root is switched on, whatever the active flag says.
        /// </summary>
        public static T Make<T>(string name, GameObject parent, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go.AddComponent<T>();
        }

        /// <summary>A screen that stays hidden until the game shows it.</summary>
        static GameObject Panel(string name, GameObject parent)
        {
            // Created inactive, so every screen starts hidden and appears only when Build or the
            // game switches it on.
            return Make<RectTransform>(name, parent, false).gameObject;
        }

        /// <summary>
        /// The listeners are added in the order given, so a click runs them in that order; the
        /// UseCard button, for one, spends a card before it hides the menu.
        /// </summary>
        public static Button MakeButton(string name, GameObject parent, params UnityAction[] onClick)
        {
            var button = Make<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            foreach (var action in onClick) button.onClick.AddListener(action);
            return button;
        }

        /// <summary>
        /// Gives the object that Engine.Prefab returns for the letter a Button and an Image; Board
        /// hands it to the board as the prefab of one colour style.
        /// </summary>
        static GameObject Ball(string letter)
        {
            var ball = Engine.Prefab(letter);
            ball.AddComponent<Button>();
            ball.AddComponent<Image>();
            return ball;
        }

        /// <summary>
        /// GetComponent&lt;ColorList&gt; must find a ColorList already on the board object once
        /// Sixangles is added, or the list assignment throws. The x offset puts the two boards
        /// apart, with the player's on the left.
        /// </summary>
        static Sixangles Board(string name, GameObject parent, ButtonListening.ListenEvent listen, float x)
        {
            var board = Make<Sixangles>(name, parent);
            board.transform.position = new Vector3(x, 0, 0);
            board.listenEvent = listen;
            board.newArrayByRC(7, 4);
            board.GetComponent<ColorList>().list = new List<ColorList.PrefabOfStyle>
            {
                new ColorList.PrefabOfStyle { color = ColorList.ColorStyle.NORMAL, prefab = Ball("N") },
                new ColorList.PrefabOfStyle { color = ColorList.ColorStyle.SPECIAL, prefab = Ball("S") },
                new ColorList.PrefabOfStyle { color = ColorList.ColorStyle.GREEN, prefab = Ball("G") },
            };
            return board;
        }

        /// <summary>
        /// Sets the three state sprites by name, such as LeftNormal, LeftDisabled and LeftSelected,
        /// and makes a click call Onclicked. Describe lists these buttons on their own line and
        /// leaves them out of its Click line, but Click still finds them by name.
        /// </summary>
        static ButtonImage StyleButton(string name, GameObject parent, Sixangles.RotateStyle style)
        {
            var button = MakeButton(name, parent);
            var image = button.gameObject.AddComponent<ButtonImage>();
            image.rotateStyle = style;
            Engine.Set(image, "normalSprite", Art(name + "Normal"));
            Engine.Set(image, "disabledSprite", Art(name + "Disabled"));
            Engine.Set(image, "selectedSprite", Art(name + "Selected"));
            button.onClick.AddListener(image.Onclicked);
            return image;
        }

        /// <summary>Builds the scene and wakes it, with the select screen first.</summary>
        public static PlayScene Build()
        {
            var s = new PlayScene();
            // The levels object wakes first, so the game's own level list names the flowers.
            var menuObj = new GameObject("Menu");
            // ScenesData sits on the Menu object outside Root, so switching Root on and off never
            // touches it; it also receives the style buttons further down.
            var scenes = menuObj.AddComponent<ScenesData>();
            s.Menu = menuObj.AddComponent<MenuOrder>();
            // Describe leaves this button out by comparing against Menu.gameObject.
            menuObj.AddComponent<Button>();
            // Levels must be filled before the select screen below makes one flower per name.
            s.Levels.AddRange(ScenesData.GetAllSceneName());
            s.LevelIndices.AddRange(ScenesData.GetAllSceneIndex());

            var root = s.Root = new GameObject("Scene");
            // Switched off before any child is added, so that no component under it wakes while
            // its fields are still empty.
            root.SetActive(false);

            Make<ClearData>("ClearData", root);
            var dataManager = Make<GameDataManager>("GameDataManager", root);
            Make<GameProgress>("GameProgress", root);
            // Settle counts a frame as busy while EventSystem.current is null, so the event system
            // has to come on with the root for Settle to end early.
            Make<EventSystem>("EventSystem", root);

            var audio = Make<AudioData>("AudioData", root);
            var source = audio.gameObject.AddComponent<AudioSource>();
            var clips = new[] { "Button", "ClickBall1", "ClickBall2", "ClickBall3", "ClickBall4", "ClickBall5", "Congratulation", "GameStart",
                "Menu_SoundOpen", "PlayGame", "Restart", "RotateSwitch", "SceneSwitch", "SelectScene", "Undo" };
            Engine.Set(audio, "audioSource", source);
            // Each name gets a one-sample, one-channel clip at 44100 Hz, so a lookup by any of
            // these names finds an entry.
            Engine.Set(audio, "audioList", clips.Select(c => new AudioData.OneAudio { audioName = c, audioClip = AudioClip.Create(c, 1, 1, 44100, false) }).ToList());

            // The tip cards, their count and the menu that uses one.
            var cardMenu = s.CardMenu = Panel("CardMenu", root);
            var cards = s.TipsCards = Make<TipsCardController>("TipsCards", root);
            s.Cards = Make<Text>("CardCount", cards.gameObject);
            Engine.Set(cards, "regionTipsCardNum", 3);
            Engine.Set(cards, "achievementRewardRate", 3);
            Engine.Set(cards, "tipsCardText", s.Cards);
            Engine.Set(cards, "useTipsCardButton", MakeButton("UseCard", cardMenu, cards.UseTipsCard, () => cardMenu.SetActive(false)));
            MakeButton("CloseCards", cardMenu, () => cardMenu.SetActive(false));

            // The play screen: both boards, the style buttons, the step counter and the finish check.
            var game = s.GameScreen = Panel("GameScreen", root);
            game.AddComponent<ProgressEnable>();
            // Only the player's board answers taps with a rotation; the target board is set to
            // listen for nothing.
            s.Cur = Board("Board", game, ButtonListening.ListenEvent.ROTATE, -400);
            s.Target = Board("Target", game, ButtonListening.ListenEvent.NOTHING, 400);
            var left = StyleButton("Left", game, Sixangles.RotateStyle.LEFT);
            var opposite = StyleButton("Opposite", game, Sixangles.RotateStyle.OPPOSITE);
            var right = StyleButton("Right", game, Sixangles.RotateStyle.RIGHT);
            // The rotation-style buttons go to ScenesData on the Menu object, not to a game-screen
            // component.
            Engine.Set(scenes, "leftButton", left);
            Engine.Set(scenes, "oppositeButton", opposite);
            Engine.Set(scenes, "rightButton", right);
            s.Steps = Make<Text>("Steps", game);
            s.Steps.text = "{0}";
            Engine.Set(s.Steps.gameObject.AddComponent<ShowSteps>(), "curLayout", s.Cur);
            var levelImage = Make<Image>("LevelImage", game);
            s.Check = Make<CheckFinshed>("CheckFinshed", game);
            // finalSA gets the target board and curSA gets the player's board, alongside the level
            // data, the menu and the level image.
            s.Check.finalSA = s.Target;
            s.Check.curSA = s.Cur;
            s.Check.scenesData = scenes;
            Engine.Set(s.Check, "menuOrder", s.Menu);
            Engine.Set(s.Check, "successImage", levelImage);
            MakeButton("Undo", game, s.Cur.undo);

            // The AI hint: its button, the introduction shown once, and the solver.
            var aiIntro = s.AiIntro = Panel("AiIntro", root);
            MakeButton("OK", aiIntro, s.Menu.NoAi);
            var teacher = Make<MinStepTeacher>("Teacher", game);
            var shower = teacher.gameObject.AddComponent<MinStepShower>();
            Engine.Set(shower, "curLayout", s.Cur);
            Engine.Set(shower, "targetLayout", s.Target);
            // The AI button's click goes to the teacher, which is also handed the player's board,
            // the introduction panel, the card menu and the shower that holds both boards.
            var aiButton = MakeButton("AI", game, teacher.OnButtonClick);
            Make<Text>("Label", aiButton.gameObject);
            Engine.Set(aiButton.gameObject.AddComponent<AIButtonFlashController>(), "curLayout", s.Cur);
            Engine.Set(teacher, "curLayout", s.Cur);
            Engine.Set(teacher, "AiIntroduce", aiIntro);
            Engine.Set(teacher, "adMenu", cardMenu);
            Engine.Set(teacher, "aiUnlockedAnimator", aiButton.gameObject.AddComponent<Animator>());
            Engine.Set(teacher, "aiUnlockParticles", Make<Text>("AiUnlocked", aiButton.gameObject, false).gameObject);
            Engine.Set(teacher, "minStepShower", shower);
            Engine.Set(cards, "minStepTeacher", teacher);
            Engine.Set(s.Menu, "AiIntroduce", aiIntro);

            // The stars towards the next card, and the offer of a second card for an ad.
            var doubleCards = s.DoubleCards = Panel("DoubleCards", root);
            var twice = doubleCards.AddComponent<DoubleTipCards>();
            Engine.Set(twice, "plusOneText", Make<Text>("PlusOne", doubleCards));
            MakeButton("WatchAd", doubleCards, twice.SeeAdToGetDouble);
            MakeButton("NoThanks", doubleCards, twice.RefuseAd);
            // The achievement stars live on the game screen, not on the finish screen, and their
            // fly target is the AI button.
            var ach = s.Achievements = Make<AchievementModItem>("Achievements", game);
            var icon = Engine.Prefab("Star");
            var particle = Engine.Prefab("Sparkle").AddComponent<ParticleSystem>();
            Engine.Set(ach, "prefab", icon.AddComponent<Image>());
            Engine.Set(ach, "trueSprite", Art("StarOn"));
            Engine.Set(ach, "falseSprite", Art("StarOff"));
            Engine.Set(ach, "plusOneObj", Make<Text>("PlusOne", ach.gameObject, false).gameObject);
            Engine.Set(ach, "particleOnDestroy", particle);
            Engine.Set(ach, "flyTarget", aiButton.transform);
            Engine.Set(ach, "doubleTipCards", twice);
            MakeButton("Restart", game, s.Menu.restart);

            // The finish screen: stars, the upload and the rank on this level.
            var finishScreen = s.FinishScreen = Panel("FinishScreen", root);
            var finish = finishScreen.AddComponent<FinishScene>();
            s.Star = Make<Image>("Star", finishScreen);
            Engine.Set(finish, "curLayout", s.Cur);
            Engine.Set(finish, "starLevel", s.Star);
            Engine.Set(finish, "sendDataNB", Make<SendDataNB>("SendData", finishScreen));
            var rank = s.SceneRank = Make<SceneRankNB>("SceneRank", finishScreen);
            // SceneRank is set not to post when it is enabled; Settle still waits while a Post
            // call is pending on it.
            Engine.Set(rank, "PostOnEnable", false);
            // Rank and BestStep are also kept on the scene for Describe's finish entry.
            Engine.Set(rank, "rankText", s.Rank = Make<Text>("Rank", finishScreen));
            Engine.Set(rank, "stepText", s.BestStep = Make<Text>("BestStep", finishScreen));
            Engine.Set(finish, "sceneRankNB", rank);
            MakeButton("Next", finishScreen, s.Check.NextLevel);
            // Back runs HideFinishScene before ShowGameScene_FinishScene.
            MakeButton("Back", finishScreen, s.Menu.HideFinishScene, s.Menu.ShowGameScene_FinishScene);
            var rewards = Make<DoSthOnEnable>("Rewards", finishScreen);
            // Whenever the finish screen becomes active, the rewards object's onEnable event runs
            // AchievementToTipsCard and then FillSprite, in the order they are added here.
            Engine.Get<UnityEvent>(rewards, "onEnable").AddListener(cards.AchievementToTipsCard);
            Engine.Get<UnityEvent>(rewards, "onEnable").AddListener(ach.FillSprite);

            // The unlock menu.
            var unlockScreen = s.UnlockScreen = Panel("UnlockScreen", root);
            var unlock = unlockScreen.AddComponent<UnlockMenu>();
            // The intro, the ad button and the close button each come twice: one plain set and one
            // named AfterClose. Both ad buttons call UnlockByAd and both close buttons call
            // CloseWithoutAd.
            Engine.Set(unlock, "introText", Make<Text>("Intro", unlockScreen).gameObject);
            Engine.Set(unlock, "introTextAfterClose", Make<Text>("IntroAfterClose", unlockScreen).gameObject);
            Engine.Set(unlock, "adButton", MakeButton("UnlockByAd", unlockScreen, unlock.UnlockByAd).gameObject);
            Engine.Set(unlock, "adButtonAfterClose", MakeButton("UnlockByAdAfterClose", unlockScreen, unlock.UnlockByAd).gameObject);
            Engine.Set(unlock, "closeButton", MakeButton("Close", unlockScreen, unlock.CloseWithoutAd).gameObject);
            Engine.Set(unlock, "closeButtonAfterClose", MakeButton("CloseAfterClose", unlockScreen, unlock.CloseWithoutAd).gameObject);
            // NextChapter unlocks the next chapter and then hides the unlock menu.
            MakeButton("NextChapter", unlockScreen, unlock.UnlockNextChapter, s.Menu.HideUnlockMenu);
            MakeButton("UnlockAll", unlockScreen, unlock.UnlockAll);

            // Gets no component of its own; its only button, Levels, is added below.
            var allFinish = s.AllFinishScreen = Panel("AllFinishScreen", root);

            // The second select screen: a flower for each level, and the start button.
            var select = s.SelectScreen = Panel("SelectScreen", root);
            var chooser = select.AddComponent<ScondSelectScene>();
            // Makes one flower per level name, in Levels order. Each button is named after its
            // level, and that name is what Click matches, ignoring case.
            var flowers = s.Levels.Select(level =>
            {
                var flower = MakeButton(level, select).gameObject.AddComponent<SceneFlower>();
                Make<Text>("Label", flower.gameObject);
                return flower;
            }).ToArray();
            // Start runs newGameScene and then hides the select screen only if the game screen is
            // now on. If newGameScene switched the game screen on, game.activeSelf is true and
            // select goes off; otherwise the select screen stays.
            var start = MakeButton("Start", select, s.Menu.newGameScene, () => select.SetActive(!game.activeSelf));
            start.gameObject.SetActive(false);
            Engine.Set(chooser, "sceneFlowers", flowers);
            Engine.Set(chooser, "startButtonObj", start.gameObject);
            Engine.Set(chooser, "startButtonImage", start.GetComponent<Image>());
            // Index 0 is the select screen, the only entry in the SecondSelScenes array set below.
            MakeButton("Levels", game, () => game.SetActive(false), () => s.Menu.ShowSecondSelectScene(0));
            // From the all-finished screen, Levels also hides the game screen and the Start
            // button, in that order, before it shows the select screen.
            MakeButton("Levels", allFinish, () => allFinish.SetActive(false), () => game.SetActive(false), () => start.gameObject.SetActive(false), () => s.Menu.ShowSecondSelectScene(0));

            Engine.Set(s.Menu, "GameSceneObj", game);
            Engine.Set(s.Menu, "FinishSceneObj", finishScreen);
            Engine.Set(s.Menu, "AllFinishScene", allFinish);
            Engine.Set(s.Menu, "successImage", levelImage);
            Engine.Set(s.Menu, "check", s.Check);
            Engine.Set(s.Menu, "gameDataManager", dataManager);
            Engine.Set(s.Menu, "SecondSelScenes", new[] { select });
            Engine.Set(s.Menu, "unlockMenu", unlockScreen);

            // Among the panels only the select screen is switched on, while the root is still off.
            // Switching the root on then wakes every component under it at once, with the select
            // screen the visible one.
            select.SetActive(true);
            root.SetActive(true);
            s.Settle();
            return s;
        }

        /// <summary>Runs frames until input is back and the boards are still.</summary>
        public void Settle(int maxFrames = 3000)
        {
            // Ends after two idle frames in a row, because a busy frame resets the count: busy,
            // idle, idle ends after three frames. At maxFrames the loop stops quietly even if it
            // never went idle.
            for (int frames = 0, still = 0; frames < maxFrames && still < 2; frames++)
            {
                Engine.Frame();
                bool busy = Engine.PointerEventsPending || EventSystem.current == null || Moving(Cur) || Moving(Target);
                still = busy ? 0 : still + 1;
            }
            // The finish screen asks for its rank a second after the upload starts: wait for both
            // replies, a few seconds at most, running frames at the engine's pace while one is out.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // waiting is set on each pass before IsInvoking is checked. While a WWWBehaviour
            // exists the || stops there and the loop sleeps; while only Post is pending, frames
            // run without sleeping. The 5000 ms is wall-clock time.
            for (bool waiting; clock.ElapsedMilliseconds < 5000 && FinishScreen.activeInHierarchy
                && ((waiting = FinishScreen.GetComponentsInChildren<WWWBehaviour>().Length > 0) || SceneRank.IsInvoking("Post"));)
            {
                Engine.Frame();
                if (waiting) System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
            }
        }

        /// <summary>Whether it takes clicks: the card offer, else the finish or all-finished screen, lies over the others.</summary>
        bool Reachable(Component c)
        {
            // The order sets priority: with both the card offer and the finish screen up, only the
            // card offer's children take clicks. The AI introduction, the card menu and the unlock
            // screen are not covers, so buttons behind them stay reachable.
            var cover = new[] { DoubleCards, FinishScreen, AllFinishScreen }.FirstOrDefault(screen => screen.activeInHierarchy);
            return cover == null || c.transform.IsChildOf(cover.transform);
        }

        /// <summary>
        /// A hidden board counts as still.
        /// </summary>
        static bool Moving(Sixangles board) { return board.gameObject.activeInHierarchy && !board.IsFinishRotate; }

        /// <summary>Clicks the ball at row r, column c of the player's board.</summary>
        public bool Tap(int r, int c)
        {
            var rows = Cur.sixangleArray;
            // Gives false without clicking for out-of-range indices, an empty cell or a covered
            // board; the column is checked against that row's own length.
            if (!Reachable(Cur) || r < 0 || r >= rows.Length || c < 0 || c >= rows[r].oneRow.Length || Cur[r][c].obj == null) return false;
            Engine.Click(Cur[r][c].obj);
            Settle();
            return true;
        }

        /// <summary>Clicks the shown button of that name.</summary>
        public bool Click(string name)
        {
            // FindObjectsOfType returns only active objects, so a hidden button is never found; if
            // two reachable buttons share the name, the first one listed wins.
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => Reachable(b) && string.Equals(b.name, name, System.StringComparison.OrdinalIgnoreCase));
            if (button == null) return false;
            Engine.Click(button.gameObject);
            Settle();
            return true;
        }

        public static string Rows(Sixangles board)
        {
            var sb = new StringBuilder();
            for (int r = 0; r < board.rowLen; r++)
            {
                // Each row is indented by its distance from the middle row, and only cells with |r
                // − c| at most half the row count are printed. With rowLen 3 and colLen 2 (half is
                // 1): row 0 shows columns 0–1 after one space, row 1 shows columns 0–2, and row 2
                // shows columns 1–2 after one space.
                sb.Append(new string(' ', System.Math.Abs(r - board.rowLen / 2)));
                for (int c = 0; c < board.colLen + board.rowLen / 2; c++)
                    if (System.Math.Abs(r - c) <= board.rowLen / 2)
                        sb.Append(board.sixangleArray.Length > r ? board[r][c].color.ToString()[0] : '?').Append(' ');
                sb.Append('\n');
            }
            return sb.ToString();
        }

        public string Describe()
        {
            var sb = new StringBuilder();
            if (GameScreen.activeInHierarchy)
            {
                sb.AppendFormat("Level {0}-{1}   Steps: {2}   Style: {3}\n", ScenesData.curBigIndex, ScenesData.curSmallIndex, Steps.text, ButtonListening.rotateStyle);
                var board = Rows(Cur).Split('\n');
                var target = Rows(Target).Split('\n');
                sb.AppendLine("Board            Target");
                // Padding to 17 puts each target row under its header, where Target starts at
                // column 17. Both boards are read for Cur.rowLen rows, so Target must have at
                // least that many.
                for (int i = 0; i < Cur.rowLen; i++) sb.AppendLine(board[i].PadRight(17) + target[i]);
                sb.AppendLine("Buttons: " + string.Join(" ", Object.FindObjectsOfType<ButtonImage>().Where(Reachable).Select(b => b.name + (b.enabled ? "" : "(off)"))));
            }
            if (SelectScreen.activeInHierarchy)
                sb.AppendLine("Levels: " + string.Join(" ", Levels.Zip(LevelIndices, (l, i) => GameProgress.CheckCanPlay(i) ? l : l + "(locked)")));
            var screens = new List<string>();
            foreach (var pair in new[] { ("select", SelectScreen), ("play", GameScreen), ("finish", FinishScreen), ("unlock", UnlockScreen), ("all finished", AllFinishScreen),
                ("AI introduction", AiIntro), ("use a tip card", CardMenu), ("second card for an ad", DoubleCards) })
                if (pair.Item2.activeInHierarchy) screens.Add(pair.Item1 != "finish" ? pair.Item1 : string.Format("finish (star: {0}, rank: {1}, best step: {2})",
                        Star.sprite == null ? "none" : Star.sprite.name, Rank.text == "" ? "none" : Rank.text, BestStep.text == "" ? "none" : BestStep.text));
            sb.Append("Screens: " + string.Join(", ", screens) + "   Tip cards: " + Cards.text);
            // The Click line leaves out the Menu object's own button, the balls under a board and
            // the style buttons already on the Buttons line, as well as any button that is covered
            // or not interactable; Distinct lists a repeated name once.
            var buttons = Object.FindObjectsOfType<Button>().Where(b => Reachable(b) && b.interactable && b.gameObject != Menu.gameObject && b.GetComponentInParent<Sixangles>() == null && b.GetComponent<ButtonImage>() == null).Select(b => b.name).Distinct();
            sb.Append("\nClick: " + string.Join(" ", buttons));
            return sb.ToString();
        }
    }
}
