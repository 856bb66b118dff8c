/*
 * Builds a scene by name into the live object list. Build parses the name, then Menu or Level
 * creates the objects, components and field values that the scripts read, placing everything
 * through Object, Box and Prefab. The camera from MainCamera always carries the scene's script,
 * which gets toolkits, textures and clips named after their role. Level lays one of each level
 * piece along the x axis on a long ground box. Every particle field points at the one inactive
 * Particle prefab, so every burst in a level is a clone of it.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Builds each scene as the engine would load it: the objects and components that the scripts
/// look up by name or GetComponent, wired as the scripts expect. Prefabs that scripts instantiate
/// are inactive objects of the scene. Art and sounds are named placeholders.
/// </summary>
public static class Scenes
{
	public const string PlayerPath = "PlayerWithCameraAndLight/PlayerMouseCharacter";

	public static void Build(string name)
	{
		// Example: "World1_Level2" gives groups 1 and 2, and it is built only if world 1 is within
		// 1..3 and LevelData reports at least 2 levels for it. "World4_Level1" or "world1_level1"
		// throws ArgumentException, and a digit run too long for int makes int.Parse throw
		// OverflowException instead.
		Match level = Regex.Match(name, @"^World(\d+)_Level(\d+)$");
		if (name == "MenuMain" || name == "MenuMap")
			Menu(name);
		else if (level.Success && IsLevel(int.Parse(level.Groups[1].Value), int.Parse(level.Groups[2].Value)))
			Level(int.Parse(level.Groups[1].Value), int.Parse(level.Groups[2].Value));
		else
			throw new ArgumentException("no scene " + name);
	}

	/// <summary>
	/// The level count comes from a LevelData made with new, outside any game object.
	/// </summary>
	static bool IsLevel(int world, int level) =>
		world >= 1 && world <= 3 && level >= 1 && level <= new LevelData().getLevelCount(world);

	public static GameObject Object(string name, float x, float y, Transform parent = null)
	{
		var go = new GameObject(name);
		// The parent is set before the position, and the position setter converts to the parent's
		// space, so x and y are world coordinates wherever the parent sits; z is always 0.
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>An object with a box; a trigger unless solid.</summary>
	public static GameObject Box(string name, float x, float y, bool solid = false, Transform parent = null)
	{
		GameObject go = Object(name, x, y, parent);
		// isTrigger is the inverse of solid, so the default gives a trigger that only reports
		// overlaps.
		go.AddComponent<Collider>().isTrigger = !solid;
		return go;
	}

	/// <summary>An inactive object that scripts clone.</summary>
	public static Transform Prefab(string name)
	{
		GameObject go = Object(name, 0, 0);
		// The emitter is added while the object is still active, and the object is deactivated
		// afterwards; it stays in the scene only as the source that Instantiate copies.
		go.AddComponent<ParticleEmitter>();
		go.SetActive(false);
		return go.transform;
	}

	static Texture Tex(string name) => new Texture { name = name };
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static UIToolkit Toolkit(string name) => Object(name, 0, 0).AddComponent<UIToolkit>();

	/// <summary>The camera object with the level data and its audio, where each scene's script goes.</summary>
	static GameObject MainCamera()
	{
		GameObject cam = Object("Main Camera", 0, 0);
		// The MainCamera tag is what lookups through Camera.main match.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<LevelData>();
		return cam;
	}

	static void Menu(string name)
	{
		Object("TitleMusic", 0, 0).AddComponent<AudioSource>();
		GameObject cam = MainCamera();
		// Both menus get the music source and the same three toolkits; only the map screen also
		// gets the slide and cancel clips.
		UIToolkit gui = Toolkit("guiToolkit"), hud = Toolkit("hudToolkit"), text = Toolkit("textToolkit");
		if (name == "MenuMain")
		{
			MenuMain menu = cam.AddComponent<MenuMain>();
			menu.guiToolkit = gui;
			menu.hudToolkit = hud;
			menu.textToolkit = text;
			menu.loadIcon = Tex("loadIcon");
			menu.blackTexture = Tex("blackTexture");
			menu.soundClick = Clip("click");
		}
		else
		{
			MenuMap map = cam.AddComponent<MenuMap>();
			map.guiToolkit = gui;
			map.hudToolkit = hud;
			map.textToolkit = text;
			map.loadIcon = Tex("loadIcon");
			map.blackTexture = Tex("blackTexture");
			map.soundClick = Clip("click");
			map.soundSlide = Clip("slide");
			map.soundCancel = Clip("cancel");
		}
	}

	static void Level(int world, int level)
	{
		// This single prefab feeds every particle field below, so every burst in the level is
		// named Particle(Clone).
		Transform particle = Prefab("Particle");

		GameObject cam = MainCamera();
		cam.transform.position = new Vector3(0, 2, -10);
		GameMainScript main = cam.AddComponent<GameMainScript>();
		main.world = world;
		main.level = level;
		main.buttonToolkit = Toolkit("buttonToolkit");
		main.textToolkit = Toolkit("textToolkit");
		main.tutorialToolkit = Toolkit("tutorialToolkit");
		main.loadIcon = Tex("loadIcon");
		main.blackTexture = Tex("blackTexture");
		main.btnLeftTexture = Tex("btnLeft");
		main.btnRightTexture = Tex("btnRight");
		main.btnUpTexture = Tex("btnUp");
		main.btnLeftTextureDown = Tex("btnLeftDown");
		main.btnRightTextureDown = Tex("btnRightDown");
		main.btnUpTextureDown = Tex("btnUpDown");

		Object("Music_World" + world, 0, 0).AddComponent<AudioSource>();

		// A solid player box at y 0.5 under a parent at the origin, which gives exactly the
		// hierarchy named by PlayerPath.
		GameObject player = Box("PlayerMouseCharacter", 0, 0.5f, true, Object("PlayerWithCameraAndLight", 0, 0).transform);
		player.tag = "player1";
		player.AddComponent<Rigidbody>().mass = 0.1f;	// the mass that a spring's and a fan's push count on
		PlayerMouseScript mouse = player.AddComponent<PlayerMouseScript>();
		mouse.mainScript = main;
		mouse.smokeParticle = particle;
		main.target = player.transform;
		main.mouseScript = mouse;

		// The ground is 200 wide and 1 high, centred at (10, -0.5), so its top is y 0 and it spans
		// x -90 to 110; nothing beyond those ends holds a body up.
		Box("Ground", 10, -0.5f, true).GetComponent<Collider>().size = new Vector3(200, 1, 1);

		GameObject coin = Box("Coin", 4, 1);
		coin.AddComponent<CoinScript>().starParticle = particle;

		GameObject checkpoint = Box("Checkpoint", 8, 1);
		checkpoint.AddComponent<Renderer>();
		checkpoint.AddComponent<AudioSource>();
		checkpoint.AddComponent<CheckpointScript>();
		Object("checkLight", 8, 2, checkpoint.transform).AddComponent<Renderer>();

		Box("Spikes", 12, 0.5f).AddComponent<SpikesScript>();

		GameObject enemy = Box("Enemy", 16, 0.1f);
		enemy.tag = "enemy";
		enemy.AddComponent<AudioSource>();
		// The enemy starts at x 16 inside its walk range 14..18, with a trigger HitArea 0.7 above
		// it and an animated child whose name matches animationTransformName.
		GeneralEnemyScript walker = enemy.AddComponent<GeneralEnemyScript>();
		walker.animationTransformName = "model";
		walker.walkMinX = 14;
		walker.walkMaxX = 18;
		walker.deathParticle = walker.deathParticle2 = particle;
		walker.SoundDeath = Clip("enemyDeath");
		Object("model", 16, 0.1f, enemy.transform).AddComponent<Animation>();
		Box("HitArea", 16, 0.8f, false, enemy.transform).AddComponent<EnemyHitAreaScript>();

		GameObject end = Box("LevelEnd", 30, 0.5f);
		end.AddComponent<AudioSource>();
		end.AddComponent<LevelEndFLagScript>().SoundVictory = Clip("victory");
		GameObject flag = Object("levelEndFlag", 30, 1, end.transform);
		flag.AddComponent<Animation>();
		Object("endFlagGear", 30, 2, flag.transform);

		// Only the first level of world 1 gets the tutorial sign.
		if (world == 1 && level == 1)
		{
			GameObject sign = Box("InfoSign", 2, 1);
			sign.AddComponent<AudioSource>();
			sign.AddComponent<InfoScreenScript>().spriteLabelName = "TutorialScreens_jump.png";
		}
	}
}
