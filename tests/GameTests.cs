/*
 * Tests that drive the game through scenes built by the Scenes helpers. Each test first calls
 * game() or start(). They write PlayerPrefs before a scene loads, step the game and then check
 * zombies, HUD text, saved prefs and pooled objects. The tests share process-wide state such as
 * PlayerPrefs, Prefs.I, the Host object list and Advertisement.shown, which is why parallel runs
 * are turned off for the assembly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>The game scene as the host builds it, at the given open level, once the first zombies stand.</summary>
	static void game(int level = 1) {
		start();
		// These prefs are written before LoadScene so that the scene reads them while it builds;
		// CONTINUE is 1 only for a level above 1.
		PlayerPrefs.SetInt("GRENA", 1);
		PlayerPrefs.SetInt("CONTINUE", level > 1 ? 1 : 0);
		PlayerPrefs.SetInt("LEVELS_OPEN", level);
		SceneManager.LoadScene("game");
		run(1.1f);
	}

	static void clear() {
		int level = Prefs.I.LEVEL;
		// The lambda returns true only once Prefs.I.LEVEL is higher than the level read on entry,
		// and each call hits every living zombie on the body for 1000.
		until(() => {
			foreach (zomb_Control z in living) z.shootOnBody(1000);
			return Prefs.I.LEVEL > level;
		});
	}

	/// <summary>Holds every living zombie still and gives back the nearest to the shooter.</summary>
	static zomb_Control still() {
		foreach (zomb_Control z in living) z.setpause();
		return target();
	}

	static string anim(zomb_Control z) => z.GetComponent<Animator>().state;

	[Fact]
	public void levelStartsAtSpawnsAndEachDeathBringsTheNext() {
		game();
		Assert.Equal("Level 1", shown("HUD/txt"));
		Assert.Equal(2, living.Length);
		// Rounding y/10 lets a spawn sit slightly off its point: y = 149.7 gives 14.97, which
		// rounds to 15, the same as 150/10.
		Assert.All(living, z => Assert.Contains(new[] { 150f, -50f, -250f }, y => Mathf.Round(z.transform.localPosition.y / 10) == y / 10));
		// Four kills in a row still leave two living each time, so every death brings a
		// replacement; after those four the HUD reads "Kill 'em all!".
		for (int killed = 1; killed <= 4; killed++) {
			living[0].shootOnBody(1000);
			Assert.Equal(2, living.Length);
		}
		Assert.Equal("Kill 'em all!", shown("HUD/txt"));
	}

	[Fact]
	public void continueStartsAtTheOpenLevelWithMoreZombiesAndHealth() {
		game(4);
		Assert.Equal("Level 4", shown("HUD/txt"));
		// Level 4 fields three zombies instead of two. A body hit of 7 leaves one alive and one
		// more point kills it, so its health is above 7 and at most 8.
		Assert.Equal(3, living.Length);
		zomb_Control z = living[0];
		z.shootOnBody(7);
		Assert.True(z.life);
		z.shootOnBody(1);
		Assert.False(z.life);
	}

	[Fact]
	public void spawnPointsArePickedByWeight() {
		game(100);
		int[] picks = new int[3];
		for (int round = 0; round < 4; round++) {
			int level = Prefs.I.LEVEL;
			until(() => {
				foreach (zomb_Control z in living) {
					// Maps a spawn height to its index: y = 150 gives 0, y = -50 gives
					// (150+50)/200 = 1, and y = -250 gives 2.
					picks[(int)Mathf.Round((150 - z.transform.localPosition.y) / 200)]++;
					z.shootOnBody(1000);
				}
				return Prefs.I.LEVEL > level;
			});
			// The restart button plus 1.1 s brings the next level's first zombies in, giving four
			// levels of spawn counts in all.
			click("HUD/end/restart");
			run(1.1f);
		}
		float all = picks.Sum();
		// The middle point should take about half of the spawns and the top point a quarter; the
		// ranges leave room for random spread.
		Assert.InRange(picks[1] / all, 0.4f, 0.6f);
		Assert.InRange(picks[0] / all, 0.15f, 0.35f);
	}

	[Fact]
	public void clearingALevelSavesStopsTheGunAndSendsTheScore() {
		game();
		run(1);
		// The trigger is held before the level is cleared, so the later check proves that clearing
		// released it.
		ShooterControl.I.press = true;
		clear();
		Assert.Equal(2, Prefs.I.LEVELS_OPEN);
		Assert.Equal(2, PlayerPrefs.GetInt("LEVELS_PASSED"));
		Assert.False(ShooterControl.I.press);
		Assert.Equal("Level cleared!", shown("HUD/end"));
		// The PlayFab panel's score text is sent and shown asynchronously, so the test polls for
		// up to 5 s.
		Assert.True(until(() => shown("PlayFab/bigBtn/txt").Contains("Guest   2"), 5));
	}

	[Fact]
	public void adEverySixthClearAndRatePanelFromTheNinthOnlyUnratedOnAPhone() {
		// Three cases: an unrated phone, an unrated non-phone, and a rated phone.
		foreach ((bool phone, int rated) in new[] { (true, 0), (false, 0), (true, 1) }) {
			game();
			Application.isMobilePlatform = phone;
			Prefs.I.RATED = rated;
			for (int clears = 1; clears <= 9; clears++) {
				clear();
				// The count is 0 for clears 1 to 5 and 1 for clears 6 to 9, so the ad shows at the
				// sixth clear and not again by the ninth.
				Assert.Equal(clears >= 6 ? 1 : 0, Advertisement.shown);
				// The rate panel is expected only on the ninth clear, on a phone, while RATED is
				// 0.
				Assert.Equal(clears == 9 && phone && rated == 0, GameObject.Find("HUD").transform.Find("rate").gameObject.activeSelf);
				click("HUD/end/restart");
			}
		}
	}

	[Fact]
	public void replayKeepsTheBackgroundAndNextCyclesThem() {
		game();
		click("HUD/end/restart");
		// Restart keeps bg1; each next then steps through bg2, bg3 and bg4 and wraps back to bg1.
		Assert.Equal("bg1", find<SpriteRenderer>("engine/bg").sprite.name);
		foreach (string bg in new[] { "bg2", "bg3", "bg4", "bg1" }) {
			click("HUD/end/next");
			Assert.Equal(bg, find<SpriteRenderer>("engine/bg").sprite.name);
		}
	}

	[Fact]
	public void sceneChangeKeepsThePanelAndTheKeptObjects() {
		start();
		SceneManager.LoadScene("menu");
		PlayFab_script panel = PlayFab_script.I;
		// Loading the menu scene drops "gone" and keeps the same PlayFab_script instance, without
		// adding a second one.
		Assert.Null(GameObject.Find("gone"));
		click("GetLevel/play");
		run(0.1f);
		Assert.NotNull(GameObject.Find("keep"));
		Assert.Same(panel, PlayFab_script.I);
		Assert.Single(Object.FindObjectsOfType<PlayFab_script>());
		Assert.Equal("Level 1", shown("HUD/txt"));
	}

	[Fact]
	public void shootingAtTheZombiesClearsTheLevelAndStrayShotsGoBackToThePool() {
		game();
		play(bullet, seconds: 120);
		Assert.Equal(2, Prefs.I.LEVEL);
		ShooterControl.I.aim = new Vector3(-1000, 400, 0);
		ShooterControl.I.press = true;
		run(1);
		ShooterControl.I.press = false;
		run(3);
		// FindObjectsOfType only sees objects active in the hierarchy, so an empty result means
		// every stray bullet was deactivated, not merely left in flight.
		Assert.Empty(Object.FindObjectsOfType<BulletScript>());
	}

	[Fact]
	public void headCritRollIsHalved() {
		game();
		bullet.GetComponent<BulletScript>().crit = 0.5f;
		Transform level = GameObject.Find("Level").transform;
		// Six placements, at x = -300, -360, ... -600; the condition x > -660 stops the loop after
		// -600.
		for (float x = -300; x > -660; x -= 60) {
			GameObject z = Pool.I.create(zombie, level);
			z.SendMessage("awake", new Vector3(x, 100, 0));
			// Each bullet starts 10 to the left of its zombie and 60 above it, and must produce a
			// headshot every time.
			Pool.I.create(bullet, level).SendMessage("awake", new[] { x - 10, 160, 0, 0, 90f });
			run(0.1f);
			Assert.Equal("headshot", z.GetComponent<Animator>().state);
		}
	}

	[Fact]
	public void headHitsCountDoubleAndAHitOfHalfTheHealthKills() {
		game();
		zomb_Control z = living[0];
		// The first head hit only hurts; a second head hit of 2 finishes a level-1 zombie, and at
		// level 4 a single 3.5 head hit kills.
		z.shootOnHead(1);
		Assert.Equal("headhurt", anim(z));
		z.shootOnHead(2);
		Assert.False(z.life);
		game(4);
		z = living[0];
		z.shootOnHead(3.5f);
		Assert.False(z.life);
	}

	[Fact]
	public void zombieWalksTowardTheShooterAndResumesAfterAHurt() {
		game();
		zomb_Control z = living[0];
		float x = z.transform.localPosition.x;
		run(1);
		// Zombies walk toward +x. A hurt freezes x for at least 0.3 s, and within a further second
		// the zombie is walking again and moving.
		Assert.True(z.transform.localPosition.x > x);
		z.shootOnBody(1);
		Assert.Equal("hurt", anim(z));
		x = z.transform.localPosition.x;
		run(0.3f);
		Assert.Equal(x, z.transform.localPosition.x);
		run(1);
		Assert.Equal("walk", anim(z));
		Assert.True(z.transform.localPosition.x > x);
	}

	[Fact]
	public void lostLegsWithNoHealthLeftCrawlAtAFifth() {
		game();
		zomb_Control z = living[0];
		// Six leg damage leaves it alive and crawling, and after 1 more body damage it still
		// lives, but 0.3 more plays the bottomdie clip.
		z.shootOnLegs(6);
		Assert.True(z.life);
		run(0.5f);
		Assert.Equal("bottomwalk", anim(z));
		z.shootOnBody(1);
		Assert.True(z.life);
		z.shootOnBody(0.3f);
		Assert.Equal("bottomdie", anim(z));
	}

	[Fact]
	public void deathPlaysItsClipThenGoesBackToThePoolWithAGift() {
		game();
		zomb_Control z = living[0];
		z.gift = 1;
		// With hearts already full the gift must come out as money, which the single check on
		// g.money confirms.
		Prefs.I.HEART = Prefs.I.MAX_HEART;
		z.shootOnBody(100);
		Assert.Equal("topless", anim(z));
		Assert.Equal(2, living.Length);
		Assert.Single(Object.FindObjectsOfType<Gift>(), g => g.money > 0);
		run(1.6f);
		// After its death clip the zombie's object is inactive, which is how the pool holds a free
		// object.
		Assert.False(z.gameObject.activeSelf);
	}

	[Fact]
	public void pushBackIsShortenedByResistanceAndReachesAZombieReusedMidPush() {
		game();
		zomb_Control z = still();
		z.getBack(100);
		run(0.2f);
		// The zombie is put to sleep and stopped mid-push, and a new pool object is placed at its
		// spot before the second push.
		z.sleep();
		z.baseSpeed = 0;
		Pool.I.create(zombie, z.transform.parent).SendMessage("awake", z.transform.localPosition);
		float x = z.transform.localPosition.x;
		z.getBack(100);
		run(1);
		// A push of 100 must move it back between 70 and 75, so resistance shortens it.
		Assert.InRange(x - z.transform.localPosition.x, 70, 75);
	}

	[Fact]
	public void killSomeReachesOnlyTheNearAndKillAllEndsTheLevel() {
		game();
		// killSome(100) leaves the count at two; killAll must end the level and raise it to 2.
		EngineScript.I.killSome(100);
		run(0.5f);
		Assert.Equal(2, living.Length);
		EngineScript.I.killAll();
		run(0.5f);
		Assert.Equal(2, Prefs.I.LEVEL);
	}

	[Fact]
	public void flareSetsAFireThatBurnsTheZombieToDeath() {
		game();
		zomb_Control z = still();
		ShooterControl.I.aim = z.transform.localPosition;
		ShooterControl.I.shoot(flare);
		Assert.True(until(() => Object.FindObjectsOfType<burn>().Any(), 3));
		Assert.NotEmpty(Object.FindObjectsOfType<Trail>());
		burn fire = Object.FindObjectsOfType<burn>()[0];
		// The fire is parented to the zombie it burns, which may differ from the one aimed at.
		z = fire.transform.parent.GetComponent<zomb_Control>();
		Assert.True(until(() => !z.life, 6));
		Assert.Equal("topless", anim(z));
		Assert.Equal("end_burn", fire.GetComponent<Animator>().state);
	}

	[Fact]
	public void grenadesExplodeAtTheAimWhileAnyAreLeftAndOpenGifts() {
		game();
		// Gifts are turned off on the prefab and on the living zombies, so the only money comes
		// from the coin placed at the target.
		zombie.GetComponent<zomb_Control>().gift = 0;
		foreach (zomb_Control l in living) l.gift = 0;
		zomb_Control z = still();
		ShooterControl.I.aim = z.transform.localPosition;
		Pool.I.create(coin, GameObject.Find("Level").transform).SendMessage("awake", z.transform.localPosition);
		for (int i = 0; i < 4; i++) click("grenadeBtn");
		// Four presses give three shots, since the grenade supply runs out; the coin at the aim
		// then pays 10.
		Assert.Equal(3, ShooterControl.I.shots);
		run(1.5f);
		Assert.False(z.life);
		Assert.Equal(10, Prefs.I.MONEY);
	}

	[Fact]
	public void piercerHitsEachZombieItEntersOnce() {
		game();
		Transform level = GameObject.Find("Level").transform;
		zomb_Control[] line = new[] { -400f, -600f }.Select(x => {
			GameObject g = Pool.I.create(zombie, level);
			g.SendMessage("awake", new Vector3(x, -60, 0));
			return g.GetComponent<zomb_Control>();
		}).ToArray();
		// Both zombies stand in the piercer's straight path; the 3.5 then 0.5 hits show that each
		// took the same single earlier hit.
		foreach (zomb_Control z in line) z.setpause();
		piercer.GetComponent<BulletPiercerScript>().randomAngle = 0;
		ShooterControl.I.aim = new Vector3(-1000, -40, 0);
		ShooterControl.I.shoot(piercer);
		run(2);
		foreach (zomb_Control z in line) {
			z.shootOnBody(3.5f);
			Assert.True(z.life);
			z.shootOnBody(0.5f);
			Assert.False(z.life);
		}
	}

	[Fact]
	public void rocketExplodesOnTheFirstZombieWithTrails() {
		game();
		zomb_Control z = still();
		ShooterControl.I.aim = z.transform.localPosition;
		ShooterControl.I.shoot(rocket);
		Assert.True(until(() => !z.life, 3));
		Assert.NotEmpty(Object.FindObjectsOfType<Trail>());
		Assert.Single(Object.FindObjectsOfType<Explosion>());
	}

	[Fact]
	public void shotGiftsAddMoneyAndHeartsUpToTheCap() {
		game();
		Transform level = GameObject.Find("Level").transform;
		// One heart below the cap: the first heart fills it and the second must not push it past
		// MAX_HEART.
		Prefs.I.HEART = Prefs.I.MAX_HEART - 1;
		foreach (GameObject gift in new[] { coin, heart, heart }) {
			Pool.I.create(gift, level).SendMessage("awake", new Vector3(-300, 0, 0));
			ShooterControl.I.aim = new Vector3(-300, 0, 0);
			ShooterControl.I.shoot(bullet);
			run(1);
		}
		Assert.Equal(10, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(Prefs.I.MAX_HEART, PlayerPrefs.GetInt("HEART"));
		Assert.Empty(Object.FindObjectsOfType<Gift>());
	}

	[Fact]
	public void heartDropsOnlyBelowTheCap() {
		game();
		zombie.GetComponent<zomb_Control>().gift = 1;
		Transform level = GameObject.Find("Level").transform;
		foreach (bool full in new[] { false, true }) {
			Prefs.I.HEART = full ? Prefs.I.MAX_HEART : 0;
			int hearts = 0;
			// Two hundred kills give hearts a chance to drop when HEART is 0; each gift is flushed
			// back to the pool so the next count starts from none.
			for (int i = 0; i < 200; i++) {
				GameObject g = Pool.I.create(zombie, level);
				g.SendMessage("awake", new Vector3(-500, 0, 0));
				g.GetComponent<zomb_Control>().shootOnBody(100);
				hearts += Object.FindObjectsOfType<Gift>().Count(h => h.heart > 0);
				foreach (Gift gift in Object.FindObjectsOfType<Gift>()) Pool.I.flush(gift.gameObject);
			}
			Assert.Equal(full, hearts == 0);
		}
	}

	[Fact]
	public void pauseHoldsZombiesShotsGrenadesAndFires() {
		game();
		ShooterControl.I.aim = new Vector3(-500, 300, 0);
		ShooterControl.I.shoot(bullet);
		ShooterControl.I.shoot(grenade);
		zomb_Control burning = living[0];
		// The fire is created under a living zombie with 100f, which is enough to kill it within
		// 0.2 s once play resumes.
		Pool.I.create(fire, burning.transform).SendMessage("awake", 100f);
		click("pause");
		Transform[] moving = living.Select(z => z.transform).Concat(new[] { Object.FindObjectsOfType<BulletScript>()[0].transform, Object.FindObjectsOfType<BulletGrenaScript>()[0].transform }).ToArray();
		Vector3[] at = moving.Select(t => t.localPosition).ToArray();
		run(0.5f);
		// While paused, zombies, the bullet and the grenade all keep their positions and the fire
		// does not kill.
		Assert.Equal(at, moving.Select(t => t.localPosition));
		Assert.True(burning.life);
		click("pause");
		run(0.2f);
		Assert.All(moving, (t, i) => Assert.NotEqual(at[i], t.localPosition));
		Assert.False(burning.life);
	}
}
