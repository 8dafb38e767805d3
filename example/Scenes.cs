/*
 * Builds in code every scene and prefab the game scripts expect, and stands in for the player by
 * pressing buttons, typing and aiming. start makes the prefab templates once and registers build
 * as Host's scene builder, which makes the menu objects for "menu" and the game objects for any
 * other name. Object names and child paths must match the ones the game scripts and Program look
 * up. run and until advance Host frames of dt seconds, and play adds aiming to fight a level
 * through. The prefab fields are set only by start, so it must run before any scene loads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part: what Unity's scenes and prefabs would hold, built in code, and the frames,
/// clicks and screen reading that the engine and the player would give.
/// </summary>
public static class Scenes {
	/// <summary>
	/// One simulated frame is a 30th of a second, so run(1) steps about 30 frames and play's
	/// 300-second cap is 9000 frames.
	/// </summary>
	public const float dt = 1f / 30f;
	/// <summary>
	/// Templates made by start under the "prefabs" root; the game copies them through Pool.create.
	/// </summary>
	public static GameObject zombie, bullet, flare, piercer, rocket, grenade, fire, explosion, coin, heart, trail;

	/// <summary>Clears the engine and builds the prefabs under an inactive root.</summary>
	public static void start() {
		Host.clear();
		Host.buildScene = build;
		GameObject root = make("prefabs", null);
		// Inactive, so the templates run no scripts of their own, and kept across scene loads;
		// copies made under an active parent are live.
		root.SetActive(false);
		Object.DontDestroyOnLoad(root);
		Transform p = root.transform;

		trail = make("trail", p);
		trail.AddComponent<SpriteRenderer>();
		trail.AddComponent<Trail>();
		coin = gift("coin", p, 10, 0);
		heart = gift("heart", p, 0, 1);

		explosion = make("explosion", p);
		explosion.AddComponent<Animator>().clipEnd("explo", 0.5f, "sleep");
		make("grenaEx", explosion.transform).AddComponent<SpriteRenderer>();
		make("glo1", explosion.transform).AddComponent<SpriteRenderer>();
		collider(explosion, 90);
		explosion.AddComponent<Rigidbody2D>();
		explosion.AddComponent<Explosion>();

		fire = make("fire", p);
		fire.AddComponent<Animator>();
		make("fire", fire.transform).AddComponent<SpriteRenderer>();
		make("glo1", fire.transform).AddComponent<SpriteRenderer>();
		fire.AddComponent<burn>();

		zombie = make("zombie", p);
		Animator anim = zombie.AddComponent<Animator>();
		foreach (string clip in new[] { "hurt", "headhurt", "legshurt", "bottomhurt", "bottomless" }) anim.clipEnd(clip, 0.4f, "makeDecision");
		foreach (string clip in new[] { "headshot", "topless", "bottomdie" }) anim.clipEnd(clip, 1.5f, "sleep");
		zomb_Control z = zombie.AddComponent<zomb_Control>();
		z.baseHealth = 6;
		z.baseSpeed = 8;
		z.agression = 0.5f;
		z.gift = 0.3f;
		z.getBackResist = 0.25f;
		z.coin = coin;
		z.heart = heart;
		// Three tagged hit zones along the zombie's y axis: head at 60 (radius 20, spans 40 to
		// 80), body at 10 (30, spans -20 to 40) and legs at -45 (25, spans -70 to -20), meeting
		// edge to edge.
		collider(make("head", zombie.transform, 0, 60, "headCollider"), 20);
		collider(make("body", zombie.transform, 0, 10, "bodyCollider"), 30);
		collider(make("legs", zombie.transform, 0, -45, "legsCollider"), 25);

		bullet = shot("bullet", p);
		BulletScript b = bullet.AddComponent<BulletScript>();
		b.bulletSpeed = 60;
		b.crit = 0.2f;
		b.getBack = 20;

		flare = shot("flare", p);
		flare.AddComponent<Animator>();
		make("glo1", flare.transform).AddComponent<SpriteRenderer>();
		BulletFlareScript f = flare.AddComponent<BulletFlareScript>();
		f.bulletSpeed = 50;
		f.fireDamage = 3;
		f.fire = fire;
		// Flares and rockets share the one trail template.
		f.trails = new[] { trail };

		piercer = shot("piercer", p);
		make("go", piercer.transform).AddComponent<SpriteRenderer>();
		BulletPiercerScript ps = piercer.AddComponent<BulletPiercerScript>();
		ps.bulletSpeed = 60;
		ps.damage = 2;
		ps.getBack = 10;

		rocket = shot("rocket", p);
		rocket.AddComponent<Animator>();
		make("glo1", rocket.transform).AddComponent<SpriteRenderer>();
		make("fire_0001", rocket.transform).AddComponent<SpriteRenderer>();
		BulletRocketScript r = rocket.AddComponent<BulletRocketScript>();
		r.ex = explosion;
		r.trails = new[] { trail };

		grenade = make("grenade", p);
		grenade.AddComponent<SpriteRenderer>();
		grenade.AddComponent<BulletGrenaScript>().ex = explosion;
	}

	static GameObject make(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged") {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static void collider(GameObject g, float radius) {
		g.AddComponent<CircleCollider2D>().radius = radius;
	}

	static GameObject shot(string name, Transform parent) {
		GameObject g = make(name, parent);
		g.AddComponent<SpriteRenderer>();
		collider(g, 5);
		return g;
	}

	static GameObject gift(string name, Transform parent, int money, int hearts) {
		GameObject g = make(name, parent);
		g.AddComponent<SpriteRenderer>();
		// The collider sits on a child tagged giftCollider, radius 15, not on the gift object
		// itself; coin gives 10 money and heart 1 heart.
		collider(make("collider", g.transform, 0, 0, "giftCollider"), 15);
		Gift gift = g.AddComponent<Gift>();
		gift.money = money;
		gift.heart = hearts;
		return g;
	}

	static void button(string name, Transform parent, UnityAction click) {
		// click(path) below invokes this listener directly.
		make(name, parent).AddComponent<Button>().onClick.AddListener(click);
	}

	static void build(string scene) {
		// Made on every scene load; Prefs.Awake keeps only the first one, so values carry over
		// from the menu into the game.
		make("Prefs", null).AddComponent<Prefs>();
		GameObject panel = make("PlayFab", null);
		// The panel is rebuilt in each scene with the paths Program reads: smallBtn/txt,
		// bigBtn/txt and InputField.
		make("txt", make("smallBtn", panel.transform).AddComponent<Button>().transform).AddComponent<Text>();
		GameObject big = make("bigBtn", panel.transform);
		big.AddComponent<Button>();
		big.AddComponent<Image>();
		make("txt", big.transform).AddComponent<Text>();
		make("InputField", panel.transform).AddComponent<InputField>();
		panel.AddComponent<PlayFab_script>();
		make("LevelManager", null).AddComponent<LevelManager>();
		if (scene == "menu") menu();
		else game();
	}

	static void menu() {
		GetLevel get = make("GetLevel", null).AddComponent<GetLevel>();
		button("play", get.transform, () => get.getLevel("game"));
		GetURL url = make("GetURL", null).AddComponent<GetURL>();
		button("more", url.transform, () => url.getURL("https://example.com/more-games"));
		Cheat cheat = make("Cheat", null).AddComponent<Cheat>();
		for (int d = 1; d <= 5; d++) {
			// Copies d because a for-loop variable is one variable shared by every lambda; without
			// the copy each button would pass 6, d's value after the loop.
			int digit = d;
			button("" + d, cheat.transform, () => cheat.setNum(digit));
		}
		GameObject console = make("console", null);
		console.AddComponent<Text>();
		console.AddComponent<consoled>();
		make("keep", null).AddComponent<DontDestroy>();
		make("gone", null).AddComponent<Destroy>();
	}

	static void game() {
		GameObject level = make("Level", null);
		// The gun sits at (0, -50) inside Level, the parent it spawns shots into.
		ShooterControl shooter = make("char1", level.transform, 0, -50).AddComponent<ShooterControl>();
		shooter.bullet = bullet;
		GameObject engine = make("engine", null);
		make("bg", engine.transform).AddComponent<SpriteRenderer>();
		EngineScript es = engine.AddComponent<EngineScript>();
		es.zombs = new[] { zombie };
		es.coin = coin;
		es.life = heart;
		// Spawn points at x -800 to -850, with y at 150, -50 and -250, all inside the band from
		// bottomY -300 to topY 200 set below.
		es.addSpawnInfo(new Vector3(-800, 150, 1));
		es.addSpawnInfo(new Vector3(-850, -50, 2));
		es.addSpawnInfo(new Vector3(-800, -250, 1));
		make("Pool", null).AddComponent<Pool>();
		AdvancedMath math = make("AdvancedMath", null).AddComponent<AdvancedMath>();
		math.minX = -1000;
		math.maxY = 500;
		math.minY = -500;
		// With these values AdvancedMath.getZ gives y = -50 a depth of -200 + (250 / 500) * 100 =
		// -150.
		math.topY = 200;
		math.bottomY = -300;
		GameObject hud = make("HUD", null);
		make("txt", hud.transform).AddComponent<Text>();
		GameObject end = make("end", hud.transform);
		end.AddComponent<Text>();
		GetLevel get = end.AddComponent<GetLevel>();
		// end holds both the result Text and a GetLevel: restart calls getRestart, next calls
		// getRestart2 and menu loads the menu scene.
		button("restart", end.transform, get.getRestart);
		button("next", end.transform, get.getRestart2);
		button("menu", end.transform, () => get.getLevel("menu"));
		GetURL url = make("rate", hud.transform).AddComponent<GetURL>();
		button("rateBtn", url.transform, () => url.getURL("https://example.com/rate"));
		hud.AddComponent<HUD>();
		make("Music", null).AddComponent<Music>();
		make("ADS", null).AddComponent<ADS>();
		GameObject grenadeBtn = make("grenadeBtn", null);
		grenadeBtn.AddComponent<Button>();
		grenadeBtn.AddComponent<WeaponGrenadeBtn>().grenade = grenade;
		// paused is captured by the lambda, so it lasts as long as the button and flips on each
		// click; BroadcastMessage reaches Level and all its children.
		bool paused = false;
		button("pause", null, () => {
			paused = !paused;
			level.BroadcastMessage(paused ? "setpause" : "setunpause");
		});
	}

	public static void run(float seconds) {
		// Steps whole frames until their total reaches seconds; float rounding can add one frame.
		for (float t = 0; t < seconds; t += dt) Host.frame(dt);
	}

	public static bool until(System.Func<bool> done, float seconds = 60) {
		// done is checked before each frame, so a condition already true costs no frame; on
		// timeout it returns false, and every call in Program goes on regardless.
		for (float t = 0; t < seconds && !done(); t += dt) Host.frame(dt);
		return done();
	}

	/// <summary>A component by path from a root object, such as "PlayFab/smallBtn/txt".</summary>
	public static T find<T>(string path) {
		// Splits at the first slash only: "PlayFab/smallBtn/txt" gives the root "PlayFab" and
		// "smallBtn/txt", which Transform.Find follows child by child.
		string[] parts = path.Split('/', 2);
		Transform t = GameObject.Find(parts[0])?.transform;
		// A one-part path reads the root itself; a missing root or child leaves null here, and
		// GetComponent then throws.
		return (parts.Length == 1 || t == null ? t : t.Find(parts[1])).GetComponent<T>();
	}

	public static void click(string path) {
		// Calls the listeners directly, whether or not the button is active or interactable.
		find<Button>(path).onClick.Invoke();
	}

	/// <summary>Ends an edit of the name field with the given text, as the keyboard would.</summary>
	public static void type(string name) {
		InputField field = find<InputField>("PlayFab/InputField");
		field.text = name;
		// onEndEdit gets the same string the field now holds, as a finished edit would.
		field.onEndEdit.Invoke(name);
	}

	/// <summary>What a Text shows, without the rich-text tags.</summary>
	public static string shown(string path) => Regex.Replace(find<Text>(path).text, "</?color[^>]*>", "");

	/// <summary>
	/// Only zombies whose life flag is set; dead ones still in the scene are left out.
	/// </summary>
	public static zomb_Control[] living => Object.FindObjectsOfType<zomb_Control>().Where(z => z.life).ToArray();

	/// <summary>
	/// Picks the living zombie with the largest x, closest in x to the gun at 0 while all of them
	/// are left of it; null when none lives.
	/// </summary>
	public static zomb_Control target() => living.OrderByDescending(z => z.transform.localPosition.x).FirstOrDefault();

	/// <summary>
	/// Holds the gun on the nearest living zombie until the level ends; gives back the zombies killed.
	/// </summary>
	public static int play(GameObject weapon, System.Action<int> each = null, float seconds = 300) {
		ShooterControl.I.bullet = weapon;
		int level = Prefs.I.LEVEL, killed = 0;
		zomb_Control[] alive = new zomb_Control[0];
		// Ends when Prefs.LEVEL moves off the starting level, or after seconds of frames (9000 at
		// the default 300).
		for (int f = 0; Prefs.I.LEVEL == level && f * dt < seconds; f++) {
			zomb_Control z = target();
			if (z != null) ShooterControl.I.aim = z.transform.localPosition;
			// each runs after aim and press are set, so a caller can override them for this frame.
			ShooterControl.I.press = z != null;
			each?.Invoke(f);
			Host.frame(dt);
			// Counts only zombies that were in the previous frame's living list and have lost life
			// since; for example, three alive before and one dead after adds 1.
			killed += alive.Count(l => !l.life);
			alive = living;
		}
		return killed;
	}
}
