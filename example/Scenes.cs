// The host's part of the scenes: builds each level's objects in code, as its scene file would
// hold them. Art is blank: textures and clips are named placeholders.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Called through Engine.Build by Load; an unknown name is printed and leaves the scene empty.
	/// </summary>
	public static void Build(string level)
	{
		switch (level)
		{
			case "Main": new GameObject("Main Camera").AddComponent<Camera>(); break;
			case "Loading": Loading(); break;
			case "Run": Run(); break;
			case "SelectModel": SelectModel(); break;
			case "Score": Score(); break;
			default: System.Console.WriteLine("no level " + level); break;
		}
	}

	/// <summary>
	/// With a parent, position is an offset added to the parent's world position along the world
	/// axes. The parent is set first, and its setter keeps the pose, so the position set next is
	/// final.
	/// </summary>
	static GameObject Make(string name, Vector3 position = default(Vector3), GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = parent == null ? position : parent.transform.position + position;
		return go;
	}

	static T Make<T>(string name, GameObject parent = null) where T : Component, new() =>
		Make(name, Vector3.zero, parent).AddComponent<T>();

	/// <summary>
	/// Each call makes three new textures. The tests see CurrModel 1 give player2 both in
	/// SelectModel's preview and on the run's player.
	/// </summary>
	static Texture[] Textures() => new[] { new Texture { name = "player1" }, new Texture { name = "player2" }, new Texture { name = "player3" } };

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static void Loading()
	{
		Make<Loading>("Loading").progress = Make<UISlider>("Progress").gameObject;
	}

	static void Score()
	{
		Score score = Make<Score>("Score");
		score.scoreLabels = new UILabel[10];
		for (int i = 0; i < 10; i++) score.scoreLabels[i] = Make<UILabel>("Score" + (i + 1));
	}

	static void SelectModel()
	{
		SelectModel select = Make<SelectModel>("SelectModel");
		select.CoinLabel = Make<UILabel>("CoinLabel");
		select.ModelSprite = Make<UISprite>("ModelSprite");
		select.LeftButton = Make<UIButton>("LeftButton");
		// Arrow sprites hang under their buttons, so hiding a button also shows its arrow as off
		// in the status line.
		select.LeftSprite = Make<UISprite>("LeftArrow", select.LeftButton.gameObject);
		select.RightButton = Make<UIButton>("RightButton");
		select.RightSprite = Make<UISprite>("RightArrow", select.RightButton.gameObject);
		select.UnlockPanel = Make("UnlockPanel");
		select.SaleLabel = Make<UILabel>("SaleLabel", select.UnlockPanel);
		select.playerTexture = Make<Renderer>("Preview").gameObject;
		select.texture = Textures();
		// The dialogs wait off screen at x 1000 and 1500; the tests expect BuyDialog at 0 while
		// open and back at 1000 once closed.
		select.BuyDialog = Make("BuyDialog", new Vector3(1000, 0, 0));
		select.NoMoneyDialog = Make("NoMoneyDialog", new Vector3(1500, 0, 0));
	}

	static void Run()
	{
		GameObject camera = Make("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>().clip = Clip("music");
		camera.AddComponent<SmoothFollow>();
		Make<EasyTouch>("EasyTouch");

		// The world object is named Run, matching the level, so click commands reach RunWorld's
		// methods.
		GameObject world = Make("Run");
		world.AddComponent<AudioSource>().clip = Clip("death");
		RunWorld run = world.AddComponent<RunWorld>();
		run.m_LookAt = Make("LookAt");
		run.m_scoreLabel = Make<UILabel>("ScoreLabel");
		run.m_CoinLabel = Make<UILabel>("CoinLabel");
		run.m_PauseObject = Make("PausePanel", new Vector3(1000, 0, 0));
		run.m_OverObject = Make("GameOverPanel", new Vector3(1000, 0, 0));
		run.m_TryAgainButton = Make<UIButton>("TryAgainButton", run.m_OverObject).gameObject;
		run.m_playerTexture = Textures();
		run.m_jumpAudioClip = Clip("jump");
		run.m_coinAudioClip = Clip("coin");

		// The player prefab has the two animation states, a texture child, a look point 1.5 up and
		// 3 ahead, and colider under Bip001 at 0.8 height.
		GameObject player = Make("player");
		Animation animation = player.AddComponent<Animation>();
		animation.AddClip("mode Run");
		animation.AddClip("mode Jump1");
		Make<Renderer>("texture", player);
		Make("look", new Vector3(0, 1.5f, 3), player);
		Make("colider", Vector3.zero, Make("Bip001", new Vector3(0, 0.8f, 0), player));
		// Asset takes the prefab and its children out of the scene, so only Instantiate copies,
		// named with (Clone), get frames and appear in the status line.
		run.m_playerPrefabs = Engine.Asset(player);

		GameObject ragdoll = Make("ragdoll");
		Make<Renderer>("texture", ragdoll);
		Make<Rigidbody>("Bip001", ragdoll);
		run.m_ragdollPrefab = Engine.Asset(ragdoll);

		// The ground pieces are empty objects; each name holds Ground, which is how Program.Player
		// picks out the tiles.
		run.IGroundA = Engine.Asset(Make("I-Ground-A"));
		run.IGroundHoleA = Engine.Asset(Make("I-Ground-Hole-A"));
		run.LGroundA = Engine.Asset(Make("L-Ground-A"));
		run.IGroundB = Engine.Asset(Make("I-Ground-B"));
		run.IGroundHoleB = Engine.Asset(Make("I-Ground-Hole-B"));
		run.LGroundB = Engine.Asset(Make("L-Ground-B"));
		run.IGroundBroken = Engine.Asset(Make("I-Ground-Broken"));
		run.m_GoldCoin = Engine.Asset(Make<csGold>("GoldCoin").gameObject);
		run.m_Zombie = Engine.Asset(Make("Zombie1"));
		run.m_Zombie2 = Engine.Asset(Make("Zombie2"));
		run.m_Zombie3 = Engine.Asset(Make("Zombie3"));

		run.m_groundOffset = 10;
		run.m_MaxGroundNum = 12;
		run.m_playerStartSpeed = 8;
		run.m_playerJumpBaseOffet = 2;
		run.m_playerBaseYHight = 0;
		run.m_groundBaseYHight = 0;
		run.m_TouchOffset = 50;
		run.IsRandomLGround = true;
	}
}
