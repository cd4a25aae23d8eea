/*
 * Builds each scene's objects in code and registers the two builders with Host by scene name.
 * BuildMainMenu first makes sure one GameManager object, with its sound sources and toaster,
 * exists, then lays out the menus wired to MainMenuScript's methods. BuildGame reads
 * GameManager.Instance, so a Main Menu build must have run before it. Corner, piece and dice
 * places are worked out for slot 0 and turned by quarter turns for slots 1 to 3.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes, "Main Menu" and "Game", with plain objects and the game's own components
/// wired as Unity's scene files would. Missing art is blank: sprites are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The index is the slot: BuildCorner gives slot k the colour Colors[k], so slot 0 is Red and
    /// slot 3 is Blue.
    /// </summary>
    public static readonly string[] Colors = { "Red", "Green", "Yellow", "Blue" };
    /// <summary>
    /// One blank sprite per name goes into table.OpponentsImages, in this order.
    /// </summary>
    static readonly string[] Opponents = { "ANU", "OBAMA", "NAMO", "BHAI", "DON", "VK" };
    /// <summary>
    /// Local units per board cell: a yard cell at column 1.5 lands at x = -368 + 1.5 × 52.467 ≈
    /// -289.3.
    /// </summary>
    const float Square = 52.467f;

    public static void Register()
    {
        Host.RegisterScene("Main Menu", BuildMainMenu);
        Host.RegisterScene("Game", BuildGame);
    }

    /// <summary>
    /// SetParent with false keeps local values, and localPosition is set after it, so x and y are
    /// always relative to the parent; z is always 0 and a null parent makes a root object.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text MakeText(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text label = Make(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image MakeImage(string name, Transform parent, string sprite, float x = 0, float y = 0)
    {
        Image image = Make(name, parent, x, y).AddComponent<Image>();
        // A null sprite name leaves the image without a sprite, which MakeButton relies on.
        image.sprite = sprite == null ? null : Blank(sprite);
        return image;
    }

    /// <summary>
    /// Without onTap the button gets no listener; the dice and the toast button are built this way,
    /// and LudoGameHandler.Start attaches the dice listeners later.
    /// </summary>
    static Button MakeButton(string name, Transform parent, UnityAction onTap, float x = 0, float y = 0)
    {
        GameObject go = MakeImage(name, parent, null, x, y).gameObject;
        Button button = go.AddComponent<Button>();
        if (onTap != null) button.onClick.AddListener(onTap);
        return button;
    }

    static Sprite Blank(string name)
    {
        // The sprite takes the texture's name, so the placeholder name is what a later check of
        // the sprite sees.
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    /// <summary>The object that lives through scene loads: GameManager and its helpers, built once.</summary>
    static void BuildGameManager()
    {
        // Each Main Menu build calls this again, and the check keeps a single GameManager, so its
        // helpers and toaster are not made twice.
        if (Object.FindObjectOfType(typeof(GameManager)) != null) return;
        GameObject go = Make("GameManager", null);
        GameManager manager = go.AddComponent<GameManager>();
        go.AddComponent<NetworkUtil>();
        go.AddComponent<HandleNativeKeys>();
        SoundManagerScript sounds = go.AddComponent<SoundManagerScript>();
        // Each source gets its own child object; SoundManagerScript.Awake copies these fields into
        // its static fields.
        sounds.buttonSource = Make("Button Sound", go.transform).AddComponent<AudioSource>();
        sounds.playerSource = Make("Turn Sound", go.transform).AddComponent<AudioSource>();
        sounds.winSource = Make("Win Sound", go.transform).AddComponent<AudioSource>();

        GameObject toast = Make("Toast", null);
        Toaster toaster = toast.AddComponent<Toaster>();
        toaster.content = MakeText("Toast Text", toast.transform, "");
        toaster.acceptBtn = MakeButton("Toast OK", toast.transform, null);
        // The manager keeps the Toaster found on the object that Host.MakeAsset returns for the
        // toast, and BuildGame later hands this same reference to the table.
        manager.toaster = Host.MakeAsset(toast).GetComponent<Toaster>();
    }

    public static void BuildMainMenu()
    {
        BuildGameManager();
        Transform canvas = Make("Canvas", null).transform;
        MainMenuScript menu = Make("Main Menu Controller", canvas).AddComponent<MainMenuScript>();

        menu.MainMenu = Make("MainMenu", canvas);
        MakeText("Title", menu.MainMenu.transform, GenericConstants.LUDO_TITLE.Trim(), 0, 200);
        MakeButton("Offline", menu.MainMenu.transform, menu.SwitchToOffline, 0, 60);
        MakeButton("One Player", menu.MainMenu.transform, menu.one_player, 0, 0);
        MakeButton("Quit", menu.MainMenu.transform, menu.quit, 0, -60);

        menu.OfflineMenu = Make("OfflineMenu", canvas);
        menu.selectedBar = Blank("bar selected");
        menu.deselectedBar = Blank("bar");
        menu.buttonBarImage = new System.Collections.Generic.List<Image>();
        menu.checkMark = new System.Collections.Generic.List<Image>();
        // Three bars, for 2, 3 and 4 players, at x = -150, 0 and 150. List index count - 2 matches
        // the bar, so buttonBarImage[0] and checkMark[0] belong to 2 players, the one that starts
        // selected with its check shown.
        for (int count = 2; count <= 4; count++)
        {
            // The lambda must capture this per-pass copy; the shared loop variable would read 5 by
            // the time a bar is tapped.
            int players = count;
            Button bar = MakeButton(count + " Players", menu.OfflineMenu.transform, () => menu.OfflineButtonBarClick(players), -150 + (count - 2) * 150, 0);
            // MakeButton leaves the image blank, so the bar's selected or plain sprite is set
            // here.
            bar.GetComponent<Image>().sprite = count == 2 ? menu.selectedBar : menu.deselectedBar;
            menu.buttonBarImage.Add(bar.GetComponent<Image>());
            Image check = MakeImage("Check " + count, bar.transform, "check mark", 0, -40);
            check.gameObject.SetActive(count == 2);
            menu.checkMark.Add(check);
        }
        MakeButton("Play", menu.OfflineMenu.transform, menu.play_Offline, 0, -120);
        MakeButton("Close", menu.OfflineMenu.transform, menu.BackToMainMenu, 200, 120);

        // PrivateMenu stays empty, while the back button and level text sit directly on the canvas
        // and are not hidden with any menu.
        menu.PrivateMenu = Make("PrivateMenu", canvas);
        menu.backButton = MakeButton("Back", canvas, menu.BackToMainMenu, -300, 300);
        menu.levelText = MakeText("Level", canvas, "", 300, 300);

        GameObject status = Make("Loading Status", canvas, 0, -250);
        menu.statusController = status.AddComponent<LoadingStatusViewController>();
        menu.statusController.message = MakeText("Status Message", status.transform, "");
        // Online Text is parented to the canvas, not to the status object, so hiding the status at
        // the end does not hide it.
        menu.statusController.onlineTextCentre = MakeText("Online Text", canvas, "", 0, -200);
        status.SetActive(false);
    }

    public static void BuildGame()
    {
        Transform canvas = Make("Canvas", null).transform;
        GameViewController table = Make("Table", canvas).AddComponent<GameViewController>();
        // The table shares the toaster made once in BuildGameManager rather than getting its own.
        table.toaster = GameManager.Instance.toaster;
        table.gameMenu = Make("Game Menu", canvas);
        table.gameMenu.SetActive(false);
        table.OpponentsImages = new System.Collections.Generic.List<Sprite>();
        foreach (string opponent in Opponents) table.OpponentsImages.Add(Blank(opponent + " picture"));

        Transform board = MakeImage("Board", canvas, "board").transform;
        // Seats go clockwise from bottom-left (-300,-420): slot 1 top-left, slot 2 top-right, slot
        // 3 bottom-right, matching the corners' quarter turns. Each corner is built under the
        // board, and its seat under the canvas.
        table.playerMe = BuildSeat<PlayerMe>("PlayerMe", canvas, BuildCorner(0, board), -300, -420);
        table.playerOther1 = BuildSeat<PlayerOther>("PlayerOther1", canvas, BuildCorner(1, board), -300, 420);
        table.playerOther2 = BuildSeat<PlayerOther>("PlayerOther2", canvas, BuildCorner(2, board), 300, 420);
        table.playerOther3 = BuildSeat<PlayerOther>("PlayerOther3", canvas, BuildCorner(3, board), 300, -420);

        // Added after the four seats and corners exist; its Start attaches listeners to every
        // corner's dice and piece buttons.
        table.ludoHandler = Make("Ludo Handler", canvas).AddComponent<LudoGameHandler>();
        MakeButton("Lobby", canvas, () => GameManager.Instance.BackToLobby(), -400, 500);
    }

    /// <summary>
    /// Serves both PlayerMe and PlayerOther. Banner, effects, timer and the seat itself all start
    /// inactive, so nothing shows until later code turns it on.
    /// </summary>
    static T BuildSeat<T>(string name, Transform canvas, LudoPlayer corner, float x, float y) where T : Player
    {
        GameObject seat = Make(name, canvas, x, y);
        T player = seat.AddComponent<T>();
        player.ludoplayer = corner;
        player.statusLbl = MakeText(name + " Name", seat.transform, "");
        player.playerPic = MakeImage(name + " Picture", seat.transform, null, -80, 0);
        player.invite_icon = MakeImage(name + " Invite", seat.transform, "invite", 80, 0);
        player.join_arrow = MakeImage(name + " Join", seat.transform, "join arrow", 80, 40);
        player.join_arrow.gameObject.AddComponent<Animation>();
        player.playerBanner = MakeImage(name + " Banner", seat.transform, "banner", 0, 60);
        player.playerBannerStatus = MakeText(name + " Banner Text", player.playerBanner.transform, "");
        player.playerBanner.gameObject.SetActive(false);
        player.gameWonVfxPrefab = Make(name + " Win Effect", seat.transform);
        player.joinVfxPrefab = Make(name + " Join Effect", seat.transform);
        player.gameWonVfxPrefab.SetActive(false);
        player.joinVfxPrefab.SetActive(false);
        GameObject timer = Make(name + " Timer", seat.transform, 0, -60);
        player.playerTimer = timer.AddComponent<PlayerTimer>();
        player.playerTimer.timerSprite = MakeImage(name + " Timer Dial", timer.transform, "timer");
        timer.SetActive(false);
        seat.AddComponent<Animation>();
        seat.SetActive(false);
        return player;
    }

    /// <summary>
    /// A board corner: colour, four pieces in the yard, the dice and the win screen. Slot 0's yard
    /// is bottom-left; slot k's is turned k quarter turns clockwise.
    /// </summary>
    static LudoPlayer BuildCorner(int slot, Transform board)
    {
        // Colors[slot] limits slot to 0 to 3.
        string color = Colors[slot];
        LudoPlayer corner = Make(color, board).AddComponent<LudoPlayer>();
        corner.color = color;
        corner.piece = new LudoPiece[4];
        // Slot 0's four yard cell centres as (column, row) on the 15 by 15 grid, with row counted
        // upward.
        float[,] yard = { { 1.5f, 1.5f }, { 3.5f, 1.5f }, { 1.5f, 3.5f }, { 3.5f, 3.5f } };
        for (int i = 0; i < 4; i++)
        {
            float column = yard[i, 0], row = yard[i, 1];
            // Each turn maps (c, r) to (r, 14 - c). Example: piece 2 at (3.5, 1.5) in slot 1
            // becomes (1.5, 10.5), placed at x ≈ -289.3 and y = -316 + 10.5 × 52.467 ≈ 234.9.
            for (int turn = 0; turn < slot; turn++)
            {
                float c = column;
                column = row;
                row = 14 - c;
            }
            Image image = MakeImage(color + " Piece " + (i + 1), corner.transform, color + " piece", -368 + column * Square, -316 + row * Square);
            LudoPiece piece = image.gameObject.AddComponent<LudoPiece>();
            // The piece's button starts not tappable, so it takes no taps until it is made
            // tappable again.
            image.gameObject.AddComponent<Button>().interactable = false;
            piece.pieceNumber = i + 1;
            piece.color = color;
            piece.piece = image;
            piece.border = MakeImage(color + " Piece " + (i + 1) + " Border", image.transform, "border");
            piece.border.gameObject.SetActive(false);
            corner.piece[i] = piece;
        }
        float[] dicePlace = { -300, -300 };
        // Each turn maps (x, y) to (y, -x): (-300,-300) becomes (-300,300) for slot 1, (300,300)
        // for slot 2 and (300,-300) for slot 3. The 1.45 scale then puts the dice at ±435.
        for (int turn = 0; turn < slot; turn++) dicePlace = new[] { dicePlace[1], -dicePlace[0] };
        Button diceButton = MakeButton(color + " Dice", corner.transform, null, dicePlace[0] * 1.45f, dicePlace[1] * 1.45f);
        Dice dice = diceButton.gameObject.AddComponent<Dice>();
        dice.face = diceButton.GetComponent<Image>();
        dice.faces = new Sprite[6];
        // Face n is stored at index n - 1, the index Dice.Show reads.
        for (int n = 1; n <= 6; n++) dice.faces[n - 1] = Blank("dice " + n);
        // Only SlotTurn makes a dice tappable, for the seat whose turn it is.
        diceButton.interactable = false;
        // One-element arrays; LudoGameHandler reads index 0 only.
        corner.diceIndicators = new[] { diceButton };
        corner.diceNumbers = new[] { dice };
        // The win text hangs under the board, not the corner, and stays hidden until MovePiece
        // shows it on a win.
        corner.winScreen = MakeText(color + " Wins", board, color + " wins!").gameObject;
        corner.winScreen.SetActive(false);
        return corner;
    }
}
