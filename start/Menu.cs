// Level 0 "Menu": the objects, components and inspector values of the main menu and the lobby.
using System.Collections.Generic;
using UnityEngine;
using B = Build;

static class MenuLevel
{
	/// <summary>
	/// The items of every team row's popup. The first item becomes each popup's starting value.
	/// </summary>
	static readonly string[] ninjaTypes = { "Fire $1", "Wind $2", "Lightning $3", "Earth $4", "Water $5", "Medic $6" };

	public static void Build()
	{
		// Both managers get a NetworkView so their scripts can send RPCs.
		GameObject manager = B.Obj("Lobby Manager");
		manager.AddComponent<NetworkView>();
		lobbyManagerScript lobby = manager.AddComponent<lobbyManagerScript>();
		GameObject network = B.Obj("Network Manager");
		network.AddComponent<NetworkView>();
		network.AddComponent<networkManagerScript>();

		// Only Main starts active; Create, Join, Lobby and Feedback stay hidden until something
		// activates them.
		GameObject ui = B.Obj("UI");
		GameObject main = B.Obj("Main", ui);
		GameObject create = B.Obj("Create", ui, false);
		GameObject join = B.Obj("Join", ui, false);
		GameObject lobbyPanel = B.Obj("Lobby", ui, false);
		GameObject feedback = B.Obj("Feedback", ui, false);
		lobby.mainPanel = main;
		lobby.createPanel = create;
		lobby.joinPanel = join;
		lobby.lobbyPanel = lobbyPanel;
		lobby.feedbackPanel = feedback;

		// Each changer gets the panel it sits on and the panel it leads to.
		Changer("Create", main, main, create);
		Changer("Join", main, main, join);
		B.Obj("Exit", main).AddComponent<menuExitButtonScript>();

		// createButtonScript takes the GameObjects, while joinButtonScript below takes the UIInput
		// components.
		GameObject hostNickname = Field("Nickname", create).gameObject;
		GameObject hostPassword = Password(create).gameObject;
		GameObject gameMode = Popup("Game Mode", create, "Team Deathmatch").gameObject;
		GameObject map = Popup("Map", create, "Map1").gameObject;
		createButtonScript host = B.Obj("Create", create).AddComponent<createButtonScript>();
		host.currentPanel = create;
		host.lobby = lobby;
		host.nickname = hostNickname;
		host.password = hostPassword;
		host.gameMode = gameMode;
		host.map = map;
		Changer("Back", create, create, main);

		UIInput nickname = Field("Nickname", join);
		UIInput ip = Field("IP", join);
		UIInput password = Password(join);
		joinButtonScript client = B.Obj("Join", join).AddComponent<joinButtonScript>();
		client.currentPanel = join;
		client.lobby = lobby;
		client.nickname = nickname;
		client.ip = ip;
		client.password = password;
		Changer("Back", join, join, main);

		// Twelve inactive spectator rows, each with one Label.
		lobby.infoLabel = B.Label("Info", lobbyPanel).gameObject;
		GameObject spectators = B.Obj("Spectator Rows", lobbyPanel);
		spectators.AddComponent<UITable>();
		for(int i = 1; i <= 12; i++)
			B.Label("Label", B.Obj("Row" + i, spectators, false));
		lobby.spectatorRowsPanel = spectators;
		lobby.teamARowsPanel = Team("Team A Rows", lobbyPanel);
		lobby.teamBRowsPanel = Team("Team B Rows", lobbyPanel);
		B.Obj("Spectators", lobbyPanel).AddComponent<spectatorButtonScript>();
		B.Obj("Team A", lobbyPanel).AddComponent<teamAButtonScript>();
		B.Obj("Team B", lobbyPanel).AddComponent<teamBButtonScript>();
		// Start begins hidden and Back visible. Both add the lobby's handler to the button's
		// existing onClick list.
		lobby.startButton = Wired("Start", lobbyPanel, lobby.OnStartButtonClick, false);
		lobby.backButton = Wired("Back", lobbyPanel, lobby.OnBackButtonClick, true);
		// Arguments are the default text, the minimum, the maximum and a format. "D2" pads numbers
		// to two digits, as in the "05" minutes default with a range of 0–30.
		lobby.maxChakra = Setting("Max Chakra", lobbyPanel, lobby, "100", 50, 500, "");
		lobby.cooldown = Setting("Cooldown", lobbyPanel, lobby, "3", 1, 10, "");
		lobby.timeMins = Setting("Minutes", lobbyPanel, lobby, "05", 0, 30, "D2");
		lobby.timeSecs = Setting("Seconds", lobbyPanel, lobby, "00", 0, 59, "D2");
		lobby.redTicket = Setting("Red Tickets", lobbyPanel, lobby, "20", 1, 100, "");
		lobby.blueTicket = Setting("Blue Tickets", lobbyPanel, lobby, "20", 1, 100, "");
		lobby.spawnTime = Setting("Spawn Time", lobbyPanel, lobby, "5", 1, 30, "");

		lobby.feedbackLabel = B.Label("Label", feedback).gameObject;
		Changer("OK", feedback, feedback, main);
	}

	static void Changer(string name, GameObject parent, GameObject current, GameObject next)
	{
		GUI_ChangerScript changer = B.Obj(name, parent).AddComponent<GUI_ChangerScript>();
		changer.currentPanel = current;
		changer.nextPanel = next;
	}

	static UIInput Field(string name, GameObject parent, string value = "", bool active = true)
	{
		UIInput input = B.Obj(name, parent, active).AddComponent<UIInput>();
		input.value = value;
		return input;
	}

	/// <summary>
	/// Adds a toggle next to an inactive "Password" field and gives the toggle's
	/// passwordToggleScript that field. Returns the field.
	/// </summary>
	static UIInput Password(GameObject parent)
	{
		GameObject toggle = B.Obj("Password Toggle", parent);
		toggle.AddComponent<UIToggle>();
		UIInput field = Field("Password", parent, "", false);
		toggle.AddComponent<passwordToggleScript>().passwordField = field.gameObject;
		return field;
	}

	/// <summary>
	/// Needs at least one item, because items[0] becomes the value.
	/// </summary>
	static UIPopupList Popup(string name, GameObject parent, params string[] items)
	{
		UIPopupList popup = B.Obj(name, parent).AddComponent<UIPopupList>();
		popup.items = new List<string>(items);
		popup.value = items[0];
		return popup;
	}

	/// <summary>
	/// Adds to the button's existing onClick list, where Map1's Button replaces the list.
	/// </summary>
	static GameObject Wired(string name, GameObject parent, EventDelegate.Callback call, bool active)
	{
		GameObject button = B.Obj(name, parent, active);
		button.AddComponent<UIButton>().onClick.Add(new EventDelegate(call));
		return button;
	}

	static UIInput Setting(string name, GameObject parent, lobbyManagerScript lobby, string value, int min, int max, string format)
	{
		// The default is set before SettingsUpdated is added, so building the lobby does not call
		// it. Later edits call it on every change.
		UIInput input = Field(name, parent, value);
		input.gameObject.AddComponent<BoxCollider>();
		inputFieldValidate validate = input.gameObject.AddComponent<inputFieldValidate>();
		validate.hasMin = validate.hasMax = true;
		validate.min = min;
		validate.max = max;
		validate.format = format;
		input.onChange.Add(new EventDelegate(lobby.SettingsUpdated));
		// Validation runs when the field loses selection, not on every change.
		input.gameObject.AddComponent<UIEventTrigger>().onDeselect.Add(new EventDelegate(validate.FocusLost));
		return input;
	}

	/// <summary>
	/// Six inactive rows, each with a ninja-type popup, a toggle and a sprite holding a "Name"
	/// label.
	/// </summary>
	static GameObject Team(string name, GameObject parent)
	{
		GameObject team = B.Obj(name, parent);
		team.AddComponent<UIGrid>();
		for(int i = 1; i <= 6; i++)
		{
			GameObject row = B.Obj("Row" + i, team, false);
			GameObject popup = Popup("Popup List", row, ninjaTypes).gameObject;
			popup.AddComponent<UIButton>();
			popup.AddComponent<BoxCollider>();
			popup.AddComponent<popupScript>();
			GameObject toggle = B.Obj("Toggle", row);
			toggle.AddComponent<UIToggle>();
			toggle.AddComponent<UIButton>();
			toggle.AddComponent<BoxCollider>();
			toggle.AddComponent<toggleScript>();
			B.Label("Name", B.Sprite("Sprite", row).gameObject);
		}
		return team;
	}
}
