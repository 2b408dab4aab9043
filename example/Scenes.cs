// The game's scenes, built from its own classes as the Unity editor would load them. Art is blank:
// sprites carry only a name. SelectMode is empty, as the mode menu is not in these sources.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Takes the level name; a name the switch lacks builds nothing, so that scene starts empty.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            // offline shows all four seats and no network relay; game1on1 hides seats 1 and 3 and
            // adds the relay; game4players keeps four seats and adds it.
            case "offline": Board(false, false); break;
            case "game1on1": Board(true, true); break;
            case "game4players": Board(false, true); break;
            case "GameOver": GameOver(); break;
            case "Lobby": Lobby(); break;
            case "Help": Help(); break;
            // The shop is only its OpenIABTest object; Host.Screen reads that component's private
            // label.
            case "Shop": new GameObject("OpenIABTest").AddComponent<OpenIABTest>(); break;
        }
    }

    /// <summary>
    /// Makes a child object under parent with the given name, which GameObject.Find and the screen
    /// listing go by, and returns the new T on it.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The GameManager, four seats (Player with four tokens, route, PlayerUI) and the squares; with
    /// twoSeats, seats 1 and 3 start hidden; an online board adds PUNRaceManager.
    /// </summary>
    static void Board(bool twoSeats, bool online)
    {
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.DiceSprites = new Sprite[6];
        // Index i holds face i+1: PlayerUI shows DiceSprites[num - 1] for a roll of num, so all
        // six entries must exist.
        for (int i = 0; i < 6; i++) gm.DiceSprites[i] = new Sprite { name = "dice" + (i + 1) };
        gm.players = new Player[4];
        gm.routes = new RouteCS[4];
        gm.PlayerUI = new GameObject[4];

        // 52 shared squares in a row, Square i at x = i, y = 0; every route below points into this
        // one array, so seats share square objects.
        Transform[] track = new Transform[52];
        for (int i = 0; i < 52; i++)
        {
            track[i] = new GameObject("Square" + i).transform;
            track[i].position = new Vector3(i, 0f, 0f);
        }

        for (int seat = 0; seat < 4; seat++)
        {
            RouteCS route = new GameObject("Route" + seat).AddComponent<RouteCS>();
            route.positions = new Transform[58];
            // Example, seat 2: k = 0 gives track[26] and k = 51 gives track[25], the square before
            // its start; k = 52 to 57 are six Home objects of that seat only.
            for (int k = 0; k < 58; k++)
            {
                // a seat's start square lies 13 squares before the previous seat's on the track
                route.positions[k] = k < 52 ? track[(k + 52 - 13 * seat) % 52] : new GameObject("Home" + seat + "_" + k).transform;
                // Home squares sit at y = seat + 1, off the track row and apart per seat.
                if (k >= 52) route.positions[k].position = new Vector3(k, seat + 1, 0f);
            }
            gm.routes[seat] = route;

            GameObject seatObject = new GameObject("Player" + seat);
            GameObject ui = new GameObject("PlayerUI" + seat);
            // Hidden seats still get their Player, tokens and panel, so gm.players and PlayerUI
            // keep four entries indexed by seat.
            if (twoSeats && seat % 2 == 1)
            {
                seatObject.SetActive(false);
                ui.SetActive(false);
            }
            Player player = seatObject.AddComponent<Player>();
            player.PlayerID = seat;
            player.units = new UnitCS[4];
            for (int u = 0; u < 4; u++)
            {
                GameObject token = new GameObject("Token" + seat + u);
                token.transform.parent = seatObject.transform;
                // Set before UnitCS is added, since its Awake stores this spot as the base a
                // caught token goes back to; bases lie left of the track, one row per seat.
                token.transform.position = new Vector3(-1f - u, seat, 0f);
                token.AddComponent<Collider>();
                token.AddComponent<HighlightableObject>();
                // The step bubble starts hidden; UnitCS.ShowMessage turns it on, and the screen
                // lists only enabled Texts.
                Text bubble = Child<Text>(token, "Bubble" + seat + u);
                bubble.enabled = false;
                player.units[u] = token.AddComponent<UnitCS>();
                // uID must equal the token's index in units, since UnitCS reports itself to Player
                // and GameManager by it.
                player.units[u].uID = u;
                player.units[u].Message = bubble;
            }
            gm.players[seat] = player;

            PlayerUI panel = ui.AddComponent<PlayerUI>();
            player._playerUI = panel;
            panel.PlayerName = Child<Text>(ui, "Name" + seat);
            // the local player's own seat shows the profile name
            if (seat == 0) panel.PlayerName.text = GameInfo.GetPlayerName();
            panel.Photo = Child<Image>(ui, "Photo" + seat);
            panel.Dice = Child<Image>(ui, "Dice" + seat);
            panel.Rolls = Child<Text>(ui, "Rolls" + seat);
            panel.Emodi = Child<Text>(ui, "Emoji" + seat);
            gm.PlayerUI[seat] = ui;
        }

        // PUNRaceManager shares its object with the PhotonView, since an RPC to All reaches only
        // components of the view's own object.
        if (online)
        {
            GameObject relay = new GameObject("PUNRaceManager");
            relay.AddComponent<PhotonView>();
            relay.AddComponent<PUNRaceManager>();
        }
    }

    static void GameOver()
    {
        GameOverManager screen = new GameObject("GameOverManager").AddComponent<GameOverManager>();
        screen.winner = Child<UILabel>(screen.gameObject, "Winner");
        screen.Coins = Child<UILabel>(screen.gameObject, "Coins");
    }

    static void Lobby()
    {
        // PhotonView and PUNMenu share one object for the same reason; Loading.SetState writes the
        // Text on its own object.
        GameObject menu = new GameObject("PUNMenu");
        menu.AddComponent<PhotonView>();
        menu.AddComponent<PUNMenu>();
        GameObject status = new GameObject("Loading");
        status.AddComponent<Text>();
        status.AddComponent<Loading>();
        new GameObject("RoomJoiner").AddComponent<RoomJoiner>();
    }

    /// <summary>
    /// Each row: the mode's name, used as label and object name, then its two rule texts.
    /// </summary>
    static readonly string[,] HelpTexts =
    {
        { "Classic", "A 6 brings a token out and rolls again; a third 6 ends the turn.", "Land on a lone token to send it back to base. Four tokens home win." },
        { "Quick", "The first token home wins.", "Your home run opens once you have caught a token." },
        { "Master", "Two tokens on one square join, move half an even roll and block the way.", "A joint token splits on a star square. Catch a token to open your home run." },
    };

    static void Help()
    {
        HelpManager help = new GameObject("HelpManager").AddComponent<HelpManager>();
        help.Modes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string mode = HelpTexts[i, 0];
            help.Modes[i] = Child<Image>(help.gameObject, mode).gameObject;
            // t = 0 names the Text ModeButton, t = 1 and 2 ModeText1 and ModeText2; for Classic:
            // ClassicButton, ClassicText1, ClassicText2, all under the Image named Classic.
            for (int t = 0; t < 3; t++)
                Child<Text>(help.Modes[i], t == 0 ? mode + "Button" : mode + "Text" + t).text = HelpTexts[i, t];
        }
    }
}
