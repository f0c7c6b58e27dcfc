/*
 * Builds each scene's objects in code and registers one builder per scene name with the engine.
 * Boot makes the long-lived controllers, the sound, achievements and per-language text objects,
 * and the SDK callback objects. It then wires the controller's fields with generated prefabs and
 * level data, while the menu, world and demo scenes each add a few objects and a camera. Explicit
 * values are set first, and Fill then gives each public art, sound, font or style field that is
 * still null a placeholder named after that field, so the host's screen dump shows each item by
 * its role.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What Unity's scene files would hold: the objects of each scene and their inspector values.
// All art and sounds are blank placeholders named after their role.
public static class Scenes
{
	/// <summary>
	/// Each code gets a Texts-XX object filled from texts/XX.txt beside the program. EN is the one
	/// wired to the controller and to GetTexts.
	/// </summary>
	static readonly string[] languages = { "EN", "FR", "DE", "IT", "ES", "JP", "PT", "RU", "CN", "KR" };
	static readonly string[] worldNames = { "sea", "earth", "air" };

	public static void Register()
	{
		Engine.RegisterScene("Boot", Boot);
		Engine.RegisterScene("Menus", Menus);
		for (int w = 1; w <= 3; w++) Engine.RegisterScene("World" + w, World);
		Engine.RegisterScene("BFG_Demo", () => Add<DontDestroyOnLoad>(Add<BFG_Demo>(new GameObject("BFG_Demo")).gameObject));
	}

	static void Boot()
	{
		var controller = new GameObject("Controller");
		var view = Add<ViewController>(controller);
		var tuto = Add<tutorial>(controller);
		var intro = Add<intro>(controller);

		var sound = Add<SoundController>(new GameObject("SoundController"));
		sound.effectsSource = Add<AudioSource>(sound.gameObject);
		sound.ambianceSource = Add<AudioSource>(sound.gameObject);
		// With count 3, each empty per-world array such as ambiances gets three clips, so indexes
		// world - 1 from 0 to 2 stay in range.
		Fill(sound, 3);

		var ach = Add<Achievements>(new GameObject("Achievements"));
		ach.achImages = Enum.GetNames(typeof(AchievementName)).Select(n => Art(n)).ToArray();
		ach.achImagesLocked = Enum.GetNames(typeof(AchievementName)).Select(n => Art(n + "locked")).ToArray();
		Fill(ach, 1);

		foreach (var lang in languages)
			TextsFile.Load(Add<texts>(new GameObject("Texts-" + lang)), Path.Combine(AppContext.BaseDirectory, "texts", lang + ".txt"));
		Add<bfgDashboardCallback>(new GameObject("bfgDashboardCallback"));
		Add<bfgRatingCallback>(new GameObject("bfgRatingCallback"));
		Add<bfgSplashCallback>(new GameObject("bfgSplashCallback"));
		// GameObject.Find needs the Texts objects made above to exist already, so this line must
		// follow the language loop.
		Add<GetTexts>(new GameObject("GetTexts")).textModaFucka = GameObject.Find("Texts-EN").GetComponent<texts>();

		view.texts = GameObject.Find("Texts-EN").GetComponent<texts>();
		view.BFG_VERSION = view.FREEMIUM_VERSION = view.changeCountry = view.canDefineLang = view.canChangeSplash = true;
		view.splashes = new[] { Art("splashPublisher"), Art("splashStudio") };
		view.labelSkin = new GUISkin { name = "labelSkin" };
		view.seaAnimals = Animals("sea");
		view.earthAnimals = Animals("earth");
		view.airAnimals = Animals("air");
		view.help = Prefab("help");
		view.smoke = Prefab("smoke");
		view.smoke.tag = "smoke";
		Add<EllipsoidParticleEmitter>(view.smoke);
		view.worlds = Enumerable.Range(1, 3).Select(World).ToArray();
		// Fill runs after the explicit assignments and skips non-null fields, so it only supplies
		// the art and sounds left unset. Its arrays get ten entries.
		Fill(view, 10);

		tuto.tutoStepsWorld1 = TutoSteps();
		Fill(tuto, 1);
		intro.tutoImagesWorld1 = Arts("seaTuto", 3);
		intro.tutoImagesWorld2 = Arts("earthTuto", 3);
		intro.tutoImagesWorld3 = Arts("airTuto", 3);
		Fill(intro, 1);

		Add<menu>(new GameObject("menu"));
	}

	// Three worlds of six levels: five, then a score-attack bonus level; the fisher, earthquake and waves on some.
	static World World(int w)
	{
		// Board side per level: level 1 is 5 by 5, and levels 5 and 6 are 9 by 9.
		int[] sizes = { 5, 6, 7, 8, 9, 9 };
		var world = new World { index = w, levels = new Level[6], levelThumbs = Arts(worldNames[w - 1] + "Level", 6), levelWinThumbs = Arts(worldNames[w - 1] + "LevelWin", 6) };
		var textPoints = new[] { Prefab("textPoint100"), Prefab("textPoint200"), Prefab("textPoint500") };
		GameObject fisherCrossHair = Prefab("fisherCrossHair"), earthQuake = Prefab("earthQuake");
		for (int i = 0; i < 6; i++)
		{
			var level = Add<Level>(Prefab("World" + w + "Level" + (i + 1)));
			level.index = i + 1;
			level.boardWidth = level.boardHeight = sizes[i];
			// Grows by one per level and per world, capped at 8. World 1 level 1 gives 3; world 2
			// level 6 gives 3 + 5 + 1 = 9, which is cut to 8.
			level.highestFishAvailable = Math.Min(3 + i + (w - 1), 8);
			level.scoreAttackLvl = i == 5;
			level.starsTimesInSeconds = level.scoreAttackLvl ? new[] { 50000, 150000, 350000 } : new[] { 300, 180, 90 };
			// Worked out: waves come on level 3 of worlds 1 and 3 and on level 4 of world 3. The
			// fisher comes on level 4 of worlds 1 and 2. The earthquake comes on level 3 of world
			// 2 and on level 5 of worlds 1 and 3.
			level.wavesEnabled = i == 2 && w != 2 || i == 3 && w == 3;
			level.fisherEnabled = i == 3 && w != 3;
			level.earthQuakeEnabled = i == 2 && w == 2 || i == 4 && w != 2;
			level.swapSpeed = 1;
			level.textPoints = textPoints;
			level.fisherCrosshair = fisherCrossHair;
			level.earthQuake = earthQuake;
			world.levels[i] = level;
		}
		return world;
	}

	// Per world eleven animal prefabs: types 0-8, 9 unused, 10 the empty cell.
	static GameObject[] Animals(string world) => Enumerable.Range(0, 11).Select(i =>
	{
		var go = Prefab(world + "Animal" + i);
		// Index 10 becomes the empty cell with value -1, as Shell's value expects; every other
		// prefab keeps its index as its value.
		Add<Shell>(go).value = i == 10 ? -1 : i;
		Add<Animation>(go);
		// Physics.Raycast finds a cell by this box, halved and scaled by the transform's
		// localScale around its position.
		Add<BoxCollider>(go).size = new Vector3(1.2f, 0.93f, 1);
		return go;
	}).ToArray();

	// The tutorial of world 1: level 1 (steps 0-8) and level 2 (steps 9-14). Time stops on the first step of each, until
	// next or skip.
	static TutoStep[] TutoSteps()
	{
		// Arrow floats come in x, y pairs, so one pair gives one arrow. Each arrow's rotation is
		// 0, and all steps share the same text position and size.
		TutoStep Step(bool next, bool auto, bool stopClick = false, bool stopTime = false, params float[] arrows) => new TutoStep
		{
			textPos = new Vector2(0.3f, 0.02f), textSize = new Vector2(0.45f, 0.2f), showNext = next, autoNext = auto, stopClick = stopClick, stopTime = stopTime,
			arrowPos = Enumerable.Range(0, arrows.Length / 2).Select(i => new Vector2(arrows[2 * i], arrows[2 * i + 1])).ToArray(),
			arrowRotation = new float[arrows.Length / 2],
		};
		return new[]
		{
			Step(true, true, true, true), Step(true, true, true), Step(true, true, true, false, 0.02f, 0.5f),
			Step(false, false, false, false, 0.66f, 0.58f), Step(false, false, false, false, 0.66f, 0.77f),
			Step(true, true), Step(true, true), Step(true, true), Step(true, false),
			Step(true, true, true, true, 0.02f, 0.5f), Step(true, true, true, false, 0.02f, 0.5f), Step(false, false),
			Step(true, true, false, false, 0.02f, 0.6f), Step(false, false), Step(true, false),
		};
	}

	static void Menus()
	{
		var background = new GameObject("Background");
		background.transform.position = new Vector3(0.5f, 0.5f, 0);
		Add<GUITexture>(background).texture = Art("menuBackground");
		background.guiTexture.enabled = false;
		var change = Add<changeBackground>(background);
		// The cast holds because Art always makes a Texture2D. The background's own texture
		// becomes changeBackground's normal image.
		change.imageNormale = (Texture2D)background.guiTexture.texture;
		change.imageWin = Art("menuBackgroundWin");
		Add<GUIRatioFixer>(background).xScale = 1;

		var creatures = new GameObject("Creatures");
		string[] names = { "fish", "turtle", "bird" };
		for (int i = 0; i < names.Length; i++)
		{
			var creature = new GameObject(names[i]);
			creature.transform.parent = creatures.transform;
			// GUI textures: position and scale in screen fractions
			creature.transform.position = new Vector3(0.25f + 0.25f * i, 0.2f, 0);
			creature.transform.localScale = new Vector3(0.15f, 0.2f, 1);
			Add<GUITexture>(creature).texture = Art(names[i]);
			creature.guiTexture.enabled = false;
			// Creature i sits at x = 0.25 + 0.25 i, which gives 0.25, 0.5 and 0.75. Hide drops it
			// below the screen in 1 s, and swim loops it toward y 0.25 every 2 s.
			var hide = Tween(creature, "MoveTo", "position", new Vector3(0.25f + 0.25f * i, -0.5f, 0), "time", 1f);
			var swim = Tween(creature, "MoveTo", "position", new Vector3(0.25f + 0.25f * i, 0.25f, 0), "time", 2f, "looptype", iTween.LoopType.loop);
			var info = Add<CreatureInfo>(creature);
			info.hideEvents = new[] { hide };
			info.events = new[] { swim };
		}
		Add<rotation>(creatures).up = true; // the creatures' parent turns and drifts to the left
		Camera();
	}

	static void World()
	{
		Add<background>(new GameObject("background"));
		var focus = new GameObject("CellFocus");
		focus.transform.position = new Vector3(0, 0, 5);
		Add<EllipsoidParticleEmitter>(focus);
		Add<ParticleAnimator>(new GameObject("Tide"));
		Camera();
	}

	static void Camera()
	{
		// The MainCamera tag is how Camera.main finds this camera. It looks along +z, and
		// Physics.Raycast only hits colliders whose z is greater than the ray's origin, so board
		// cells must lie beyond z = -10.
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		Add<Camera>(cam);
	}

	static iTweenEvent Tween(GameObject go, string type, params object[] args)
	{
		var e = Add<iTweenEvent>(go);
		e.tweenType = type;
		// Args alternate key and value: ("time", 1f) stores values["time"] = 1f.
		for (int i = 0; i < args.Length; i += 2) e.values[args[i]] = args[i + 1];
		return e;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static GameObject Prefab(string name) => Engine.MakePrefab(new GameObject(name));

	static Texture2D Art(string name) => new Texture2D(256, 256) { name = name };

	static Texture2D[] Arts(string name, int count) => Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray();

	// Gives every art, sound, font and style field left empty a placeholder named after the field;
	// arrays left empty get `count` entries.
	static void Fill(object target, int count)
	{
		foreach (var f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// A field that already holds anything, including a zero-length array, is left as it
			// is.
			if (f.GetValue(target) != null) continue;
			var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			Func<int, object> make = null;
			// Array entries get their index appended and single fields do not. An empty explosions
			// array with count 3 becomes explosions0 to explosions2.
			if (typeof(Texture).IsAssignableFrom(type)) make = i => Art(f.Name + (f.FieldType.IsArray ? i.ToString() : ""));
			else if (type == typeof(AudioClip)) make = i => new AudioClip { name = f.Name + (f.FieldType.IsArray ? i.ToString() : "") };
			else if (type == typeof(Font)) make = i => new Font { name = f.Name };
			else if (type == typeof(GUIStyle)) make = i => new GUIStyle(f.Name) { normal = { background = Art(f.Name + ".normal") }, hover = { background = Art(f.Name + ".hover") } };
			if (make == null) continue;
			if (!f.FieldType.IsArray) { f.SetValue(target, make(0)); continue; }
			var array = Array.CreateInstance(type, count);
			for (int i = 0; i < count; i++) array.SetValue(make(i), i);
			f.SetValue(target, array);
		}
	}
}
