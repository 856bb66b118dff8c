/*
 * Checks the level scripts in a freshly built World1_Level2. The constructor calls Go, which
 * starts that scene and caches the player and its PlayerMouseScript; tests then add pieces with
 * the builders below. Time moves only through Host.Step, Host.Run, Until and Watch, and touches
 * are reported by hand with Host.Contact, mostly through Hit with the player as first party.
 * Results are read from the event log, Play.Score, field values and counts of clones. Each burst
 * adds one Particle(Clone), because every particle field gets the scene's shared prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using UObj = UnityEngine.Object;

/// <summary>Level objects, built as a level holds them, in World1_Level2.</summary>
public class LevelObjectTests
{
	GameObject P;
	PlayerMouseScript M;
	Transform Fx => M.smokeParticle;
	public LevelObjectTests() => Go();
	/// <summary>
	/// Go also runs between hazards in HazardsKillAMortalPlayer, so P and M have to be reread on
	/// every call.
	/// </summary>
	void Go() { Play.Start("World1_Level2"); P = Play.Find(Scenes.PlayerPath); M = P.GetComponent<PlayerMouseScript>(); }

	/// <summary>
	/// Death is seen only as a logged event with this prefix; HazardsKillAMortalPlayer expects no
	/// such event again after Go rebuilds the scene.
	/// </summary>
	static bool Dead => Host.events.Any(e => e.StartsWith("flurry: PLAYER_DEATH"));
	static GameObject F(string path) => Play.Find(path);
	static GeneralEnemyScript Enemy => F("Enemy").GetComponent<GeneralEnemyScript>();
	/// <summary>
	/// Every object has one Transform, so this counts live clones on active objects; destroyed and
	/// inactive ones are skipped, and the prefab's own name never matches.
	/// </summary>
	static int Clones(string n) => UObj.FindObjectsOfType(typeof(Transform)).Count(t => t.name == n + "(Clone)");
	static GameObject C(GameObject g, string path) => g.transform.Find(path).gameObject;
	static GameObject C(Component c, string path) => C(c.gameObject, path);
	static GameObject Obj(string n, float x, float y, GameObject par = null) => Scenes.Object(n, x, y, par?.transform);
	static GameObject Box(string n, float x, float y, bool solid = false, GameObject par = null) => Scenes.Box(n, x, y, solid, par?.transform);
	/// <summary>Adds the other components first, then T.</summary>
	static T Add<T>(GameObject g, params Type[] first) where T : Component
	{
		// Order matters: AddComponent awakes a behaviour at once on an active object, so T's Awake
		// already finds the AudioSource, Renderer or Rigidbody added here.
		foreach (Type t in first) g.AddComponent(t);
		return g.AddComponent<T>();
	}
	static readonly Type Au = typeof(AudioSource), Re = typeof(Renderer), Rb = typeof(Rigidbody);
	static Vector3 Pos(GameObject g) => g.transform.position;
	static Vector3 Pos(Component c) => c.transform.position;
	static Vector2 Off(GameObject g) => g.renderer.material.GetTextureOffset("_MainTex");
	void Hit(GameObject o, string phase = "Enter") => Host.Contact(P, o, phase);
	void At(float x, float y) => P.transform.position = new Vector3(x, y, 0);
	/// <summary>
	/// Steps at most 3000 times, then asserts, so a condition that never holds fails the test
	/// instead of hanging it.
	/// </summary>
	static void Until(Func<bool> c) { for (int i = 0; i < 3000 && !c(); i++) Host.Step(); Assert.True(c()); }
	/// <summary>
	/// Gives each probe's lowest and highest value, from before the first step through s times 60
	/// steps; Watch(4, …) samples 241 values. This checks travel ranges whatever the phase.
	/// </summary>
	static (float lo, float hi)[] Watch(float s, params Func<float>[] f)
	{
		var r = f.Select(g => (lo: g(), hi: g())).ToArray();
		for (int i = 0; i < s * 60; i++)
		{
			Host.Step();
			for (int j = 0; j < f.Length; j++) { float v = f[j](); r[j] = (Math.Min(r[j].lo, v), Math.Max(r[j].hi, v)); }
		}
		return r;
	}

	/// <summary>
	/// An enemy laid out like the scene's Enemy, with a chosen walk range and starting direction,
	/// and the shared prefab in both death particle fields.
	/// </summary>
	GeneralEnemyScript Walker(float x, float min, float max, int dir)
	{
		var e = Box("Walker", x, 0.1f);
		e.tag = "enemy";
		var w = Add<GeneralEnemyScript>(e, Au);
		(w.animationTransformName, w.walkMinX, w.walkMaxX, w.walkDirection, w.deathParticle, w.deathParticle2) = ("model", min, max, dir, Fx, Fx);
		Add<Animation>(Obj("model", x, 0.1f, e));
		Add<EnemyHitAreaScript>(Box("HitArea", x, 0.8f, false, e));
		return w;
	}

	/// <summary>
	/// The tiny floatAmplitude keeps the bee near y; Sting is the part a test touches to kill, and
	/// Top, 0.5 higher, is the part it stomps.
	/// </summary>
	BeeScript Bee(float x, float y)
	{
		var b = Box("Bee", x, y);
		var s = Add<BeeScript>(b, Au);
		(s.floatAmplitude, s.diePosition, s.deathParticle, s.deathParticle2) = (0.001f, -100, Fx, Fx);
		Add<Animation>(Obj("bee", x, y, b));
		Add<BeeKillPlayerScript>(Box("Sting", x, y, false, b));
		Add<BeePlayerKillBee>(Box("Top", x, y + 0.5f, false, b));
		return s;
	}

	/// <summary>
	/// The fireball prefab is an inactive trigger carrying FireBallScript. With startDelay 0.5, one
	/// shot a second and speed 3, the first ball is due by 0.6 s.
	/// </summary>
	static FireballMachine Fireballs(float x)
	{
		var m = Obj("FireMachine", x, 1);
		Add<ParticleEmitter>(Obj("fireBreathing", x, 1, m));
		var ball = Scenes.Prefab("Fireball");
		Add<Collider>(ball.gameObject, typeof(FireBallScript)).isTrigger = true;
		var f = Add<FireballMachine>(m, Au);
		(f.fireBallPrefab, f.fireballSpeed, f.fireballLife, f.timeBetweenFireballs, f.startDelay) = (ball, 3, 2, 1, 0.5f);
		return f;
	}

	/// <summary>
	/// PressScript sits on Slider, the part the player touches; Slider and pressObject both start 5
	/// up.
	/// </summary>
	static PressScript Press(float x)
	{
		var r = Obj("Press", x, 0);
		Obj("pressObject", x, 5, r);
		return Add<PressScript>(Box("Slider", x, 5, false, r), Au);
	}

	/// <summary>
	/// Runs between y 4 and 1, down at 6 and up at 3, with a solid head tagged stomper between two
	/// trigger zones. One step runs before returning, so the script's first frame is done.
	/// </summary>
	static StomperScript Stomper(float x)
	{
		var r = Obj("Stomper", x, 0);
		var s = Add<StomperScript>(r, Au);
		(s.startY, s.endY, s.speedDown, s.speedUp) = (4, 1, 6, 3);
		Box("StomperObject", x, 4, true, r).tag = "stomper";
		Add<StomperDeathZoneScript>(Box("DeathZoneUp", x, 5, false, r));
		Add<StomperDeathZoneScript>(Box("DeathZoneDown", x, 0.5f, false, r));
		Host.Step();
		return s;
	}

	/// <summary>
	/// A bomb model and a Blast trigger under r, at r's position. It explodes after 1 s unless told
	/// otherwise, and its two colours are what the blink must show.
	/// </summary>
	BombKiwiExplode Bomb(GameObject r, float after = 1)
	{
		Vector3 p = Pos(r);
		var m = Obj("roboKiwiBomb", p.x, p.y, r);
		m.AddComponent<Animation>();
		Add<Renderer>(Obj("bombDude", p.x, p.y, m));
		var b = Add<BombKiwiExplode>(Box("Blast", p.x, p.y, false, r));
		(b.exploParticle, b.exploParticle2, b.explodeAfter) = (Fx, Fx, after);
		b.colors = new[] { new Color(1, 0, 0), new Color(0, 0, 1) };
		return b;
	}

	static Transform Body(string n)
	{
		var t = Scenes.Prefab(n);
		Add<Collider>(t.gameObject, Rb);
		return t;
	}

	FallingRockInstantiator Rocks(float x)
	{
		var s = Add<FallingRockInstantiator>(Obj("RockDrop", x, 8), Au);
		(s.rock, s.particles, s.spawnInterval) = (Body("Rock"), Fx, 1);
		return s;
	}

	/// <summary>
	/// A one-loop 2x2 sprite sheet, a solid Hatch and an Inside trigger. horizontal 1 times
	/// horizontalForce 2 gives the new box's x velocity of 2 that the tests expect.
	/// </summary>
	static BoxMachineScript BoxMachine(float x)
	{
		var m = Obj("BoxMachine", x, 3);
		var a = Add<SpriteAnimationAltScript>(Obj("boxMakingMachineModel", x, 3, m), Re);
		(a.colCount, a.rowCount, a.loops) = (2, 2, 1);
		Box("Hatch", x, 2, true, m);
		Add<BoxMachineTriggerInsideScript>(Box("Inside", x, 3, false, m));
		var s = Add<BoxMachineScript>(m, Au);
		(s.speedNewBox, s.horizontal, s.horizontalForce) = (1, 1, 2);
		s.machineObjects = new[] { Body("BoxA"), Body("BoxB") };
		return s;
	}
	static int Boxes => Clones("BoxA") + Clones("BoxB");

	/// <summary>
	/// dir sets the belt's scroll sign and the wheels' spin. The optional HitArea is a 4x1 solid
	/// box that reports Stay contacts through Contacts.
	/// </summary>
	static GameObject Conveyor(float x, int dir, bool hitArea = true)
	{
		var r = Obj("Conveyor", x, 0);
		var c = Add<ConveyorScript>(r);
		(c.direction, c.speed) = (dir, 1);
		var cv = Obj("conveyor", x, 0, r);
		Add<TextureOffsetScript>(Obj("belt", x, 0, cv), Re);
		foreach (string n in new[] { "wheelLeft", "wheelRight" })
			Add<RotationScript>(Obj(n, x, 0, cv)).selectedAxis = RotationScript.RotationAxis.Zaxis;
		if (hitArea) Add<ConveyorHitAreaScript>(Touching(Box("HitArea", x, -0.5f, true, r), 4, 1));
		return r;
	}

	/// <summary>The box gets that size and, each physics step while it overlaps the player, the
	/// contact, as the engine reports it.</summary>
	static GameObject Touching(GameObject box, float width, float height)
	{
		box.collider.size = new Vector3(width, height, 1);
		// The player is looked up when the box is made, so Touching works only after the scene has
		// been built.
		box.AddComponent<Contacts>().player = F(Scenes.PlayerPath);
		return box;
	}

	class Contacts : MonoBehaviour
	{
		public GameObject player;
		void FixedUpdate()
		{
			// Overlap is tested per axis: the centres may differ by at most half the two sizes
			// added. For example, against the 4x1 conveyor area at x 100, a 1-wide player has a
			// reach of 2.5 and touches anywhere from x 97.5 to 102.5.
			Vector3 d = player.transform.position - transform.position, reach = (collider.size + player.collider.size) / 2;
			if (Mathf.Abs(d.x) <= reach.x && Mathf.Abs(d.y) <= reach.y) Host.Contact(player, gameObject, "Stay");
		}
	}

	/// <summary>
	/// Each hazard runs on a rebuilt scene and must log a death: the fireball needs 0.6 s, the
	/// press is touched only once below 1.5, and the stomper's lower zone first gets a Stay from
	/// the head. With immortalActive, the same touches spare the player, and the enemy dies
	/// instead, moved to z -5 and leaving two particle clones.
	/// </summary>
	[Fact]
	public void HazardsKillAMortalPlayer()
	{
		foreach (Action hazard in new Action[] {
			() => Hit(F("Spikes")),
			() => { Fireballs(40); Host.Run(0.6f); Hit(F("Fireball(Clone)")); },
			() => { var p = Press(0); Until(() => Pos(p).y < 1.5f); Hit(p.gameObject, "Stay"); },
			() => { var z = C(Stomper(50), "DeathZoneDown"); Host.Contact(C(z.transform.parent, "StomperObject"), z, "Stay"); Hit(z, "Stay"); },
			() => Hit(C(Bee(40, 2), "Sting")),
			() => Hit(F("Enemy")),
			() => { Hit(Bomb(Obj("BombKiwi", 1, 0.5f)).gameObject); Host.Run(1.1f); },
		})
		{
			Go();
			hazard();
			Assert.True(Dead);
		}
		Go();
		M.immortalActive = true;
		Hit(F("Spikes"));
		Hit(C(Bee(40, 2), "Sting"));
		Hit(F("Enemy"));
		Assert.False(Dead);
		Assert.False(Enemy.alive);
		Assert.Equal(-5, Pos(Enemy).z);
		Assert.Equal(2, Clones("Particle"));
	}

	/// <summary>
	/// With repeatTime 2, the spike should be one unit down by 1 s, back at 0.5 with its sound by
	/// 2.3 s, still up at 3.9 s and down again by 4.9 s.
	/// </summary>
	[Fact]
	public void TimedSpikesRetractAndPopUpOnTheirClock()
	{
		var s = Add<SpikesScript>(Box("Timed", 40, 0.5f), Au);
		(s.selectedType, s.repeatTime) = (SpikesScript.SpikeType.timedSpike, 2);
		Host.Run(1);
		Assert.InRange(Pos(s).y, -0.55f, -0.5f);
		Assert.False(s.audio.isPlaying);
		Host.Run(1.3f);
		Assert.Equal(0.5f, Pos(s).y, 4);
		Assert.True(s.audio.isPlaying);
		Host.Run(1.6f);
		Assert.Equal(0.5f, Pos(s).y, 4);
		Host.Run(1);
		Assert.InRange(Pos(s).y, -0.55f, -0.5f);
	}

	/// <summary>
	/// No shot by 0.4 s, then one ball and one emitter burst by 0.6 s and a second a second later.
	/// The first ball travels about 3 units in 1 s and is gone by 2.7 s, after its 2 s life.
	/// </summary>
	[Fact]
	public void FireballMachineShootsOnItsClockAndBallsBurnOut()
	{
		var f = Fireballs(40);
		var fire = C(f, "fireBreathing").particleEmitter;
		Host.Run(0.4f);
		Assert.Equal(0, Clones("Fireball"));
		Host.Run(0.2f);
		Assert.Equal((1, 1), (Clones("Fireball"), fire.bursts));
		Assert.True(f.audio.isPlaying);
		var ball = F("Fireball(Clone)");
		float x = Pos(ball).x;
		Host.Run(1);
		Assert.Equal((2, 2), (Clones("Fireball"), fire.bursts));
		Assert.InRange(Pos(ball).x - x, 2.9f, 3.05f);
		Host.Run(1.1f);
		Assert.False(ball);
		Assert.Equal(2, Clones("Fireball"));
	}

	/// <summary>
	/// An early Stay does not kill. After the slider drops below 1.5, with pressObject at the same
	/// height, landing on Ground plays a sound, and 0.5 s later the slider has risen about 1.
	/// </summary>
	[Fact]
	public void PressKillsOnlyWhileClosingThenLandsAndRises()
	{
		var p = Press(40);
		Host.Step();
		Hit(p.gameObject, "Stay");
		Assert.False(Dead);
		Until(() => Pos(p).y < 1.5f);
		float y = Pos(p).y;
		Assert.Equal(y, Pos(F("Press/pressObject")).y);
		Host.Contact(p.gameObject, F("Ground"), "Enter");
		Assert.True(p.audio.isPlaying);
		Host.Run(0.5f);
		Assert.InRange(Pos(p).y, y + 0.9f, y + 1.01f);
	}

	/// <summary>
	/// Early on, a head contact in the upper zone, or an entry and exit in the lower one, leaves
	/// the player's touch harmless. After the head lands at 1 with its sound, the upper zone kills,
	/// and the head climbs back to 4.
	/// </summary>
	[Fact]
	public void StomperZonesArmOnlyForTheirStroke()
	{
		var s = Stomper(50);
		GameObject so = C(s, "StomperObject"), up = C(s, "DeathZoneUp"), down = C(s, "DeathZoneDown");
		Host.Contact(so, up, "Stay");
		Hit(up, "Stay");
		Host.Contact(so, down, "Stay");
		Host.Contact(so, down, "Exit");
		Hit(down, "Stay");
		Assert.False(Dead);
		Until(() => s.audio.isPlaying);
		Assert.Equal(1, Pos(so).y);
		Host.Contact(so, up, "Stay");
		Hit(up, "Stay");
		Assert.True(Dead);
		Until(() => Pos(so).y == 4);
	}

	/// <summary>
	/// a's fuse is lit by a touch, and the player then stands at b, which it never touched. The
	/// bomb is white at 0.6 s and blinking by 0.8 s, and by 1.1 s both bombs are gone, with four
	/// particle clones and no death.
	/// </summary>
	[Fact]
	public void BombKiwiBlinksAndSparesAnUntouchedOrFarPlayer()
	{
		GameObject a = Obj("BombKiwi", 1, 0.5f), b = Obj("BombKiwi", -5, 0.5f);
		var touched = Bomb(a);
		Bomb(b);
		var dude = C(a, "roboKiwiBomb/bombDude").renderer.material;
		Hit(touched.gameObject);
		At(-5, 0.5f);
		Host.Run(0.6f);
		Assert.Equal(Color.white, dude.color);
		Host.Run(0.2f);
		Assert.Contains(dude.color, touched.colors);
		Host.Run(0.3f);
		Assert.False(Dead);
		Assert.False(a || b);
		Assert.Equal(4, Clones("Particle"));
	}

	/// <summary>
	/// The enemy walks right, moving 0.8 to 1 unit in 0.3 s. A stomp throws the player up at 8 for
	/// 100 points, and the body sinks below -5 and is destroyed. The bee waits until touched, then
	/// covers about 6 units leftward in 0.5 s; its Top gives another 100.
	/// </summary>
	[Fact]
	public void EnemiesWalkAndAreStompedBeesFlyWhenNear()
	{
		var e = Enemy;
		Host.Run(0.3f);
		Assert.InRange(Pos(e).x, 16.8f, 17);
		Assert.Equal(0.1f, Pos(e).y, 3);
		Assert.Equal("walk", F("Enemy/model").animation.playing);
		Hit(F("Enemy/HitArea"));
		Assert.Equal((8f, 100), (M.rigidbody.velocity.y, Play.Score));
		Assert.False(e.alive);
		Host.Run(2);
		Assert.True(Pos(e).y < -5);
		Host.Run(2.1f);
		Assert.False(e);

		var bee = Bee(40, 2);
		Host.Run(0.5f);
		Assert.Equal(40, Pos(bee).x);
		Hit(bee.gameObject);
		Host.Run(0.5f);
		Assert.InRange(Pos(bee).x, 33.5f, 34.5f);
		Hit(C(bee, "Top"));
		Assert.Equal((8f, 200), (M.rigidbody.velocity.y, Play.Score));
		Assert.False(bee.alive);
		Host.Run(4.2f);
		Assert.False(bee);
	}

	/// <summary>
	/// The enemy turns at its walkMaxX 18 to face 270 about y and heads right again by 2.2 s. Walls
	/// at -33 and -22 turn the two new walkers, and the walker at 108 passes the ground's end at
	/// 110 and falls.
	/// </summary>
	[Fact]
	public void WalkersTurnAtBoundsAndWallsAndFallOffEdges()
	{
		var e = Enemy;
		var wall = Walker(-20, -40, 0, -1);
		Box("Wall", -22, 0.5f, true);
		var right = Walker(-35, -50, 0, 1);
		Box("Wall", -33, 0.5f, true);
		Box("Far", -45, 0.5f, true);
		var edge = Walker(108, 90, 130, 1);
		Host.Run(1);
		Assert.Equal(-1, right.walkDirection);
		Assert.True(Pos(right).x < -33.5f);
		Assert.Equal(-1, e.walkDirection);
		Assert.InRange(Pos(e).x, 14, 18);
		Assert.Equal(270, F("Enemy/model").transform.eulerAngles.y, 1);
		Assert.Equal(1, wall.walkDirection);
		Assert.True(Pos(wall).x > -21.5f);
		Host.Run(1.2f);
		Assert.Equal(1, e.walkDirection);
		Assert.True(Pos(e).x >= 14);
		Assert.True(Pos(edge).x > 110 && Pos(edge).y < -5);
	}

	/// <summary>
	/// Repeated stomps, or touching a dead body or a dead bee's sting, neither score again nor
	/// kill, so two kills make 200. Touching a live walker kills the player, and the walker counts
	/// as dead until it revives within 1.1 s.
	/// </summary>
	[Fact]
	public void DeadEnemiesScoreOnceAndAreHarmlessAndABodyKillRevives()
	{
		var bee = Bee(40, 2);
		foreach (var o in new[] { F("Enemy/HitArea"), F("Enemy/HitArea"), F("Enemy"), C(bee, "Top"), C(bee, "Top"), C(bee, "Sting") })
			Hit(o);
		Assert.Equal(200, Play.Score);
		Assert.False(Dead);
		var w = Walker(-20, -40, 0, 1);
		Hit(w.gameObject);
		Assert.True(Dead);
		Assert.False(w.alive);
		Host.Run(1.1f);
		Assert.True(w.alive);
	}

	/// <summary>
	/// Timeline: at 0.25 s the log dropper warns with sound and emitter but no log yet, and the
	/// bomb clone walks left. At 0.75 s the log is a trigger turned 90 about x and a rock exists.
	/// At 1.25 s the log is solid and spinning, with one box. At 2.75 s there are two logs and two
	/// bombs.
	/// </summary>
	[Fact]
	public void SpawnersDropLogsRocksBombsAndBoxes()
	{
		var logs = Add<FallingLogInstantiator>(Obj("LogDrop", 60, 8), Au);
		(logs.log, logs.particles, logs.spawnInterval) = (Body("Log"), Fx, 1);
		Rocks(5);
		var bomb = Scenes.Prefab("BombKiwi").gameObject;
		var bw = Add<GeneralEnemyScript>(bomb);
		(bw.animationTransformName, bw.walkMinX, bw.walkMaxX) = ("roboKiwiBomb", -100, 100);
		Bomb(bomb, 5);
		var bombs = Add<BombKiwiInstantiator>(Obj("BombDrop", -30, 1), Au);
		(bombs.bomb, bombs.bombDirection, bombs.spawnInterval) = (bomb.transform, -1, 2);
		BoxMachine(5);
		Func<bool> warn = () => Play.Get<Transform>(logs, "tempParticle").particleEmitter.emit;
		Host.Run(0.25f);
		Assert.True(logs.audio.isPlaying && warn());
		Assert.Equal(0, Clones("Log"));
		Assert.Equal(-1, F("BombKiwi(Clone)").GetComponent<GeneralEnemyScript>().walkDirection);
		Host.Run(0.5f);
		var log = F("Log(Clone)");
		Assert.True(log.collider.isTrigger);
		Assert.Equal(90, log.transform.eulerAngles.x, 0);
		Assert.False(warn());
		Assert.Equal(1, Clones("Rock"));
		Host.Run(0.5f);
		Assert.False(log.collider.isTrigger);
		Assert.Equal(new Vector3(-0.04f, -0.04f, -0.04f), log.rigidbody.angularVelocity);
		Assert.Equal(1, Boxes);
		Host.Run(1.5f);
		Assert.Equal((2, 2), (Clones("Log"), Clones("BombKiwi")));
	}

	/// <summary>
	/// While the player is at 0, the dropper at 50 stays silent for 2 s; once the player is at 45,
	/// one rock falls with sound within 1.6 s.
	/// </summary>
	[Fact]
	public void FallingRocksWaitWhileThePlayerIsFar()
	{
		var r = Rocks(50);
		Host.Run(2);
		Assert.Equal(0, Clones("Rock"));
		Assert.False(r.audio.isPlaying || Play.Get<Transform>(r, "tempParticle").particleEmitter.emit);
		At(45, 0.5f);
		Host.Run(1.6f);
		Assert.Equal(1, Clones("Rock"));
		Assert.True(r.audio.isPlaying);
	}

	/// <summary>
	/// The near machine makes one box at x velocity 2, opens its hatch and shows the first tile (0,
	/// 0.5); the far one at 60 stays idle. A box held inside blocks the next one, and its Exit
	/// shuts the hatch, with a new box within 1 s.
	/// </summary>
	[Fact]
	public void BoxMachineNeedsANearPlayerAndAnEmptyChute()
	{
		var m = BoxMachine(5);
		var far = BoxMachine(60);
		GameObject hatch = C(m, "Hatch"), inside = C(m, "Inside");
		Host.Run(1.1f);
		Assert.Equal(1, Boxes);
		var box = UObj.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().First(b => b.name.EndsWith("(Clone)"));
		Assert.Equal(2, box.velocity.x);
		Assert.True(m.audio.isPlaying && hatch.collider.isTrigger);
		Assert.False(far.audio.isPlaying);
		Assert.Equal(new Vector2(0, 0.5f).ToString(), Off(C(m, "boxMakingMachineModel")).ToString());
		Host.Contact(box.gameObject, inside, "Stay");
		Host.Run(2);
		Assert.Equal(1, Boxes);
		Host.Contact(box.gameObject, inside, "Exit");
		Assert.False(hatch.collider.isTrigger);
		Host.Run(1);
		Assert.Equal(2, Boxes);
	}

	/// <summary>
	/// Over 4 s each beam, the saw and the carried player must reach both ends of travel, and the
	/// swing must stay within 24 degrees either side. The spinners turn 22.5 × 4 = 90 degrees, the
	/// reversed drill -90, read as 270. After Exit the player is unparented and stops moving
	/// sideways.
	/// </summary>
	[Fact]
	public void PlatformsMoveSwingSpinAndCarryThePlayer()
	{
		Transform Beam(float x0, float y0, float x1, float y1)
		{
			var b = Add<BeamScript>(Box("Beam", x0, y0, true));
			(b.moveStart, b.moveEnd, b.moveSpeed) = (new Vector3(x0, y0), new Vector3(x1, y1), 2);
			return b.transform;
		}
		Transform bx = Beam(50, 5, 52, 5), by = Beam(54, 5, 54, 7), bd = Beam(56, 5, 58, 7);
		var saw = Add<BuzzsawupdownScript>(Obj("Saw", 60, 2));
		(saw.moveStart, saw.moveEnd, saw.moveSpeed) = (new Vector3(60, 2), new Vector3(60, 4), 2);
		var swing = Add<SwingScript>(Obj("Swing", 62, 5)).transform;
		var rot = Add<RotationScript>(Obj("Rot", 64, 5));
		(rot.selectedAxis, rot.speed) = (RotationScript.RotationAxis.Zaxis, 22.5f);
		var drill = Add<DrillScript>(Obj("Drill", 66, 5));
		(drill.selectedAxis, drill.speed, drill.reverse) = (DrillScript.RotationAxis.Zaxis, 22.5f, true);
		var wheel = Add<PhysicsRotationScript>(Obj("Wheel", 68, 5), Rb);
		var sb = Add<BeamSpecialScript>(Box("beam", 72, 3, true, Obj("Carrier", 72, 3)));
		(sb.moveStart, sb.moveEnd, sb.moveSpeed) = (new Vector3(72, 3), new Vector3(74, 3), 2);
		At(72, 4);
		Hit(sb.gameObject);
		Hit(sb.gameObject, "Stay");
		float z = swing.eulerAngles.z;
		var r = Watch(4, () => bx.position.x, () => by.position.y, () => bd.position.x, () => bd.position.y,
			() => Pos(saw).y, () => Pos(P).x, () => swing.eulerAngles.z > 180 ? swing.eulerAngles.z - 360 : swing.eulerAngles.z);
		float[] lo = { 50, 5, 56, 5, 2, 72, -24 }, hi = { 52, 7, 58, 7, 4, 74, 24 };
		for (int i = 0; i < r.Length; i++)
		{
			// The swing angle was folded into -180..180 above and gets 1.5 degrees of slack;
			// positions get 0.07.
			float tol = i == 6 ? 1.5f : 0.07f;
			Assert.InRange(r[i].lo, lo[i] - tol, lo[i] + tol);
			Assert.InRange(r[i].hi, hi[i] - tol, hi[i] + tol);
		}
		Assert.Equal((90.0, 270.0), (Math.Round(rot.transform.eulerAngles.z), Math.Round(drill.transform.eulerAngles.z)));
		Assert.InRange(wheel.rigidbody.angularVelocity.z, 3, 3.07f);
		Assert.Equal(sb.transform, P.transform.parent);
		Hit(sb.gameObject, "Exit");
		float x = Pos(P).x;
		Host.Run(0.5f);
		Assert.Null(P.transform.parent);
		Assert.Equal(x, Pos(P).x, 3);
	}

	/// <summary>
	/// After a touch the sprite runs at 4 to 7 fps, but the platform holds at y 3. A second touch
	/// drops it within 1.2 s as the body turns dynamic. Some 20 s later it is back at (80, 3, 0),
	/// kinematic, at offset (0, 0), and a touch restarts the cycle.
	/// </summary>
	[Fact]
	public void DroppingPlatformShakesFallsAndResets()
	{
		var g = Box("Drop", 80, 3, true);
		var sprite = Add<SpriteAnimationScript>(g, Re);
		var rb = Add<Rigidbody>(g);
		(rb.isKinematic, rb.velocity) = (true, Vector3.down);
		Add<DroppingPlatform>(g);
		Host.Step();
		Hit(g);
		Assert.InRange(sprite.framesPerSecond, 4, 7);
		Host.Run(0.6f);
		Assert.True(sprite.animating);
		Assert.Equal(3, Pos(g).y);
		Hit(g);
		Host.Run(1.2f);
		Assert.False(rb.isKinematic);
		Assert.True(Pos(g).y < 2.8f);
		Host.Run(1);
		Hit(g);
		Host.Run(19);
		Assert.True(rb.isKinematic);
		Assert.Equal(new Vector3(80, 3, 0), Pos(g));
		Assert.False(sprite.animating);
		Assert.Equal("(0.00, 0.00)", Off(g).ToString());
		Hit(g);
		Host.Run(3);
		Assert.True(sprite.animating && !rb.isKinematic);
	}

	/// <summary>
	/// The ledge stays a trigger from below, turns solid for a player or crate 0.6 above, and
	/// reverts a step after the player drops, or two steps after the crate's end-of-frame
	/// destruction. The jump-through platform turns solid from above and moves the player to z 2.1,
	/// then back to 0 on Exit.
	/// </summary>
	[Fact]
	public void OneWayPlatformsTurnSolidOnlyFromAbove()
	{
		var ledge = Box("Ledge", 80, 3);
		Add<PlatformScript>(ledge);
		var jump = Box("Jump", 84, 3);
		jump.transform.position = new Vector3(84, 3, 2);
		Add<JumpThroughPlatform>(jump);
		At(80, 2);
		Hit(ledge);
		Hit(jump);
		Assert.True(ledge.collider.isTrigger && jump.collider.isTrigger);
		At(80, 3.6f);
		Hit(ledge);
		Host.Step();
		Assert.False(ledge.collider.isTrigger);
		At(80, 2);
		Host.Step();
		Assert.True(ledge.collider.isTrigger);
		var crate = Box("Crate", 80, 3.6f);
		Host.Contact(crate, ledge, "Enter");
		Assert.False(ledge.collider.isTrigger);
		UObj.Destroy(crate);
		Host.Step();
		Host.Step();
		Assert.True(ledge.collider.isTrigger);
		At(84, 3.6f);
		Hit(jump);
		Assert.False(jump.collider.isTrigger);
		Assert.Equal(2.1f, Pos(P).z, 4);
		Hit(jump, "Exit");
		Assert.True(jump.collider.isTrigger);
		Assert.Equal(0, Pos(P).z);
	}

	/// <summary>
	/// A Stay sets the player's y to 0.4 and puts the player 0.3 nearer in z than the log. Raising
	/// the log leaves y at 0.4, and Exit moves the player to orginalPos. The prop stays still until
	/// activeProp is set, then falls and spins.
	/// </summary>
	[Fact]
	public void RollingLogPullsThePlayerAndPropsRollOnlyWhenActive()
	{
		var log = Box("RollingLog", 0, 0.5f, true);
		log.transform.position = new Vector3(0, 0.5f, 1);
		var spot = Obj("PastTheLog", 6, 2).transform;
		Add<RollingLogScript>(log).orginalPos = spot;
		Hit(log, "Stay");
		Assert.Equal(0.4f, Pos(P).y, 4);
		Assert.Equal(0.7f, Pos(P).z, 4);
		log.transform.position = new Vector3(0, 3, 1);
		Hit(log, "Stay");
		Assert.Equal(0.4f, Pos(P).y, 4);
		Hit(log, "Exit");
		Assert.Equal(new Vector3(6, 2, 0), Pos(P));
		var prop = Obj("Prop", 95, 5);
		var p = Add<Prop>(prop, Rb);
		var roll = Add<Rolling>(prop);
		(roll.moveForce, roll.gravity) = (10, 50);
		Host.Run(0.5f);
		Assert.Equal(Vector3.zero, prop.rigidbody.velocity);
		Assert.Equal(Vector3.zero, prop.rigidbody.angularVelocity);
		p.activeProp = true;
		Host.Run(0.5f);
		Assert.True(prop.rigidbody.velocity.y < 0 && prop.rigidbody.angularVelocity.z > 0 && Pos(prop).y < 5);
	}

	/// <summary>
	/// The belt scrolls at speedX 100 and the wheels reach 100 degrees in 1 s. The conveyor carries
	/// the player past 100, and a player at 104 stays put. Tilted -30 about z, the spring's up
	/// vector becomes (0.5, 0.87), so the bounce lands past 65. The fan lifts the player above 3.
	/// </summary>
	[Fact]
	public void PushersBounceLiftAndConvey()
	{
		var spring = Obj("Spring", 60, 0);
		spring.AddComponent<Animation>();
		var pad = Box("Pad", 60, 0, true, spring);
		Add<BouncePlatformScript>(pad, Au);
		var flowerBase = Obj("FlowerBase", 70, 0);
		var flower = Obj("flower", 70, 0, flowerBase);
		flower.AddComponent<Animation>();
		var head = Box("Head", 70, 0, true, flowerBase);
		Add<FlowerHitBounce>(head, Au);
		Add<FanScript>(Touching(Box("Fan", 80, 2), 1, 4));
		var conv = Conveyor(100, 1);
		Host.Run(1);
		var belt = C(conv, "conveyor/belt");
		Assert.Equal(100, belt.GetComponent<TextureOffsetScript>().speedX);
		Assert.True(Off(belt).x > 0);
		Assert.Equal(100, C(conv, "conveyor/wheelLeft").transform.eulerAngles.z, 0);
		Assert.Equal(100, C(conv, "conveyor/wheelRight").transform.eulerAngles.z, 0);

		At(99, 0.5f);
		Host.Run(2);
		Assert.True(Pos(P).x > 100);
		Play.Do("touch 80 410 1");
		Assert.True(Pos(P).x < 96);
		At(99, 0.5f);
		Host.Run(1);
		At(104, 0.5f);
		Host.Run(0.5f);
		Assert.Equal(Pos(P).x, Watch(1, () => Pos(P).x)[0].hi, 2);

		At(60, 1);
		Hit(pad);
		Assert.True(Watch(1.5f, () => Pos(P).y)[0].hi > 2.5f);
		Assert.Equal(1, Clones("Particle"));
		Assert.Equal(("SprinBounce", WrapMode.Once), (spring.animation.playing, spring.animation.wrapMode));
		Assert.True(pad.audio.isPlaying);
		Until(() => Pos(P).y <= 1);
		spring.transform.rotation = Quaternion.Euler(0, 0, -30);
		Hit(pad);
		Host.Run(0.1f);
		Until(() => Pos(P).y == 0.5f);
		Host.Run(0.5f);
		Assert.True(Pos(P).x > 65);
		Hit(head);
		Assert.Equal("FlowerBounce", flower.animation.playing);
		Assert.True(head.audio.isPlaying);

		At(80, 0.5f);
		Assert.True(Watch(2, () => Pos(P).y)[0].hi > 3);
		Play.Do("touch 222 410 0.5");
		Until(() => Pos(P).y == 0.5f);
		Assert.True(Pos(P).x > 81);
	}

	/// <summary>
	/// With direction -1 the belt runs at speedX -100 and the wheels reach -100, read as 260. The
	/// belt without a HitArea must do the same without logging errors, and the other pushes the
	/// player left.
	/// </summary>
	[Fact]
	public void ReversedConveyorScrollsSpinsAndPushesLeft()
	{
		var a = Conveyor(106, -1);
		var bare = Conveyor(110, -1, false);
		Host.Run(1);
		Assert.Empty(Host.errors);
		foreach (var c in new[] { a, bare })
		{
			Assert.Equal(-100, C(c, "conveyor/belt").GetComponent<TextureOffsetScript>().speedX);
			Assert.Equal(260, C(c, "conveyor/wheelLeft").transform.eulerAngles.z, 0);
			Assert.Equal(260, C(c, "conveyor/wheelRight").transform.eulerAngles.z, 0);
		}
		Assert.True(Off(C(a, "conveyor/belt")).x < 0);
		At(107, 0.5f);
		Host.Run(2);
		Assert.True(Pos(P).x < 106);
	}

	/// <summary>
	/// The block breaks only when the player leaves its area, the rock only on a Stay after
	/// DashRight; each leaves one particle clone once a step has run.
	/// </summary>
	[Fact]
	public void BlockBreaksOnLeavingRockOnDash()
	{
		var block = Box("Block", 20, 3, true);
		var area = Box("BlockHit", 20, 2.5f, false, block);
		Add<BlockHitAreaScript>(area).tileParticle = Fx;
		var rock = Box("Rock", 22, 1, true);
		var shell = Box("RockHit", 22, 1, false, rock);
		Add<BreakingRockScript>(shell).rockParticle = Fx;
		Hit(area);
		Hit(shell);
		Hit(shell, "Stay");
		Host.Step();
		Assert.True(block && rock);
		Hit(area, "Exit");
		Host.Step();
		Assert.False(block);
		Assert.Equal(1, Clones("Particle"));
		M.DashRight();
		Hit(shell, "Stay");
		Host.Step();
		Assert.False(rock);
		Assert.Equal(2, Clones("Particle"));
	}

	/// <summary>
	/// The touch lights the child, plays a sound and shifts the texture to x 0.5; after a spike
	/// death the player is back at x 8, y 0.5 within 3 s, with no scene load.
	/// </summary>
	[Fact]
	public void CheckpointLightsUpAndIsTheRespawnPoint()
	{
		var cp = F("Checkpoint");
		var light = F("Checkpoint/checkLight").renderer;
		Assert.False(light.enabled);
		Hit(cp);
		Assert.True(light.enabled && cp.audio.isPlaying);
		Assert.Equal(0.5f, Off(cp).x);
		Hit(F("Spikes"));
		Assert.True(Dead);
		Host.Run(3);
		Assert.Equal(8, Pos(P).x);
		Assert.Equal(0.5f, Pos(P).y, 3);
		Assert.DoesNotContain(Host.events, e => e.StartsWith("load:"));
	}

	/// <summary>
	/// The coin turns 2.5 degrees a second about z; a touch removes it after a step, for one coin
	/// and 50 points, with a particle at (4, 1, 0).
	/// </summary>
	[Fact]
	public void CoinsSpinAndATouchCollectsThem()
	{
		var coin = F("Coin");
		float z = coin.transform.eulerAngles.z;
		Host.Run(1);
		Assert.Equal(z + 2.5f, coin.transform.eulerAngles.z, 2);
		Hit(coin);
		Host.Step();
		Assert.False(coin);
		Assert.Equal((1, 50), (Play.Get<int>(Play.Main, "coins"), Play.Score));
		Assert.Equal(new Vector3(4, 1, 0), Pos(F("Particle(Clone)")));
	}

	/// <summary>
	/// Two steps should rebuild the spline twice, shaking each point within (0.2, 0.4) without
	/// moving z. The drifter gets a velocity within 5 and a z spin within 2.5, and the kiwi walks
	/// at y 1 at clip speed 2.
	/// </summary>
	[Fact]
	public void AnimatorsScrollDriftWalkShakeAndDrift()
	{
		var strip = Obj("Strip", 0, 20);
		Add<TextureOffsetScript>(strip, Re).speedX = 0.1f;
		var cam = Add<Camera>(Obj("BackCam", -50, 0));
		cam.transform.position = new Vector3(-50, 0, -10);
		var cloud = Add<CloudfloatScript>(Obj("Cloud", -58, 3));
		(cloud.cam, cloud.speed) = (cam, 6);
		var kiwi = Obj("Walker", -39, 3);
		var model = Obj("bigKiwi", -39, 3, kiwi);
		model.AddComponent<Animation>();
		Add<KiwiWalkScript>(kiwi).cam = cam;
		var spline = Obj("Spline", 0, 10);
		var rs = Add<RageSpline>(spline);
		rs.points.AddRange(new[] { new Vector3(0, 0, 1), new Vector3(1, 1, 1) });
		var start = rs.points.ToList();
		Add<Shake>(spline).shakeSize = new Vector2(0.2f, 0.4f);
		var drift = Add<Drifter>(Obj("Drift", 0, 20), Rb).rigidbody;
		Host.Step();
		Vector2 o = Off(strip);
		Host.Step();
		// Adding 1 before % 1 keeps the one-step difference at 0.1/60 even when the offset wraps
		// past 1.
		Assert.Equal(0.1f / 60, (Off(strip).x - o.x + 1) % 1, 4);
		Assert.Equal(2, rs.meshRefreshes);
		Assert.Contains(true, rs.points.Zip(start, (p, q) => p != q));
		for (int i = 0; i < 2; i++)
		{
			Assert.InRange(rs.points[i].x - start[i].x, -0.2f, 0.2f);
			Assert.InRange(rs.points[i].y - start[i].y, -0.4f, 0.4f);
			Assert.Equal(1, rs.points[i].z);
		}
		Assert.InRange(drift.velocity.x, -5, 5);
		Assert.InRange(drift.velocity.y, -5, 5);
		Assert.InRange(drift.angularVelocity.z, -2.5f, 2.5f);
		Assert.Equal(0, drift.velocity.z);
		Assert.Equal(1, Pos(kiwi).y, 4);
		Assert.Equal(("walk", 2f), (model.animation.playing, model.animation["walk"].speed));
		Host.Run(0.3f);
		Assert.InRange(Pos(cloud).x, -42, -39.6f);
		Assert.InRange(Pos(kiwi).x, -68.4f, -67.5f);
	}

	/// <summary>
	/// 2x2 sheets at 0.1 s a tile run (0, 0.5), (0.5, 0.5), (0, 0), (0.5, 0). The looping one
	/// changes at least nine times in 60 steps, and the one-loop one ends on its first tile. The
	/// flip sheet holds still until PlayAnimation, alternates two tiles, and rests at (0, 0) after
	/// StopAnimation.
	/// </summary>
	[Fact]
	public void SpriteAnimationsStepTheirTilesAndStop()
	{
		GameObject flip = Obj("Flip", 0, 20);
		var fs = Add<SpriteAnimationScript>(flip, Re);
		SpriteAnimationAltScript Sheet(int loops)
		{
			var s = Add<SpriteAnimationAltScript>(Obj("Sheet", 0, 20), Re);
			(s.colCount, s.rowCount, s.speed, s.loops) = (2, 2, 0.1f, loops);
			return s;
		}
		var loop = Sheet(0);
		var once = Sheet(1);
		Host.Step();
		once.StartAnimation();
		List<string> l = new(), n = new(), f = new();
		// An offset is recorded only when it differs from the last entry, so each list holds the
		// changes, not one entry per step.
		void Record(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Host.Step();
				foreach (var (g, s) in new[] { (loop.gameObject, l), (once.gameObject, n), (flip, f) })
					if (s.LastOrDefault() != Off(g).ToString()) s.Add(Off(g).ToString());
			}
		}
		Record(60);
		var frames = new[] { "(0.00, 0.50)", "(0.50, 0.50)", "(0.00, 0.00)", "(0.50, 0.00)" };
		Assert.Equal(frames, l.Take(4));
		Assert.True(l.Count >= 9);
		Assert.Equal(frames.Append(frames[0]), n);
		Assert.Single(f);
		fs.PlayAnimation();
		Record(30);
		Assert.Equal(new[] { "(0.00, 0.00)", "(0.50, 0.00)" }, f.Distinct().OrderBy(s => s));
		fs.StopAnimation();
		f.Clear();
		Record(30);
		Assert.Equal(new[] { "(0.00, 0.00)" }, f);
	}

	/// <summary>
	/// Each body sounds only above its threshold: cardboard is quiet at 1.2 and plays at 1.3, rock
	/// at 2.4 and 2.6.
	/// </summary>
	[Fact]
	public void ImpactSoundsPlayOnlyOnHardHits()
	{
		var floor = Box("Floor", 0, 30, true);
		foreach (var (script, slow, hard) in new[] { (typeof(BoxCardboardScript), 1.2f, 1.3f), (typeof(DroppingRockScript), 2.4f, 2.6f) })
		{
			var g = Box(script.Name, 0, 31, true);
			var rb = Add<Rigidbody>(g, Au, script);
			rb.velocity = new Vector3(0, -slow);
			Host.Contact(g, floor, "Enter");
			Assert.False(g.audio.isPlaying);
			rb.velocity = new Vector3(0, -hard);
			Host.Contact(g, floor, "Enter");
			Assert.True(g.audio.isPlaying);
		}
	}

	/// <summary>
	/// The click converts the screen centre to c, and balls 3 either side are pushed outward, while
	/// the one 50 away and the one added after the first step stay still. A hero at 12.3 shows 13,
	/// and after GameOver the text freezes and turns (0, 0.75, 0).
	/// </summary>
	[Fact]
	public void ScoreCounterFollowsTheHeroAndAClickExplodes()
	{
		var hero = Obj("Hero", 5, 0);
		var text = Add<GUIText>(Obj("ScoreText", 0, 0));
		var counter = Add<ScoreCounter>(text.gameObject);
		(counter.guitext, counter.hero) = (text, hero);
		Rigidbody Ball() => Add<Rigidbody>(Obj("Ball", 0, 0));
		Rigidbody right = Ball(), left = Ball(), far = Ball();
		var ex = Add<ExplotionAtMouseclick>(Obj("Explosion", 0, 0));
		(ex.force, ex.radius) = (100, 20);
		Host.Step();
		Assert.Equal("Score: 0", text.text);
		Play.Main.StopCameraFollow();
		var late = Ball();
		Vector3 c = Camera.main.ScreenToWorldPoint(new Vector3(400, 240, 1));
		foreach (var (b, dx) in new[] { (right, 3f), (left, -3f), (far, 50f), (late, -3f) })
			b.transform.position = new Vector3(c.x + dx, c.y, 0);
		hero.transform.position = new Vector3(12.3f, 0, 0);
		Host.Click(new Vector3(400, 240, 0));
		Host.Step();
		Assert.Equal("Score: 13", text.text);
		Assert.True(right.velocity.x > 0.1f && left.velocity.x < -0.1f);
		Assert.Equal((Vector3.zero, Vector3.zero), (far.velocity, late.velocity));
		counter.GameOver();
		hero.transform.position = new Vector3(20, 0, 0);
		Host.Step();
		Assert.Equal("Score: 13", text.text);
		Assert.Equal(new Color(0, 0.75f, 0), text.material.color);
	}
}
