// The prefabs the game loads from Resources or instantiates over the network, built as the engine's editor
// saves them: the player, the bots, their ragdolls, the singleplayer AI, bullets, the rocket and the bomb with
// their explosion, the tank, the helicopter, the loadout's weapons, the score slot, the nameplate and blank rank icons.
// Networked prefabs sit at the top of Resources, since the code instantiates them by their object's name.
// Pivots: the player and the bots stand on their feet (MultiplayerAi measures its reach pivot to pivot); the
// singleplayer AI is centred 1 above the ground, so that its line of sight to the player's feet clears the ground. The player's colliders are stacked so that each check finds what
// it looks for: its controller (tagged Player) is bare below 0.6, the "Capsule" that bot bullets look for
// wraps the chest a little wider, and the head is a HitBox on top; both HitBoxes take players' shots
// (a shot's 50 points, at most 30 on the body).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Prefabs {
	static TextureGroup[] skins;

	public static void RegisterAll() {
		for (int i = 1; i <= 50; i++) {
			Sprite icon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
			icon.name = "rank " + i;
			Resources.Register("icons/" + i, icon);
		}
		skins = new[] { Skins("Green"), Skins("Grey") };

		// Impacts are picked by the tag of what a bullet hits.
		GameObject groundHit = Impact("Ground"), metalHit = Impact("Metal");
		GameObject bullet = Build.Prefab("Bullet", go => {
			Bullet b = go.AddComponent<Bullet>();
			b.damage = 50;
			b.aiDamage = 34;
			b.aiHeadshotDamage = 100;
			b.HitSound = Sound("BulletHit", 0.3f);
			b.impactObjects = new List<GameObject> { groundHit, metalHit };
		});
		GameObject explosion = Build.Prefab("Explosion", go => {
			go.AddComponent<ExplosionDamage>().explosionRadius = 6;
			go.AddComponent<ParticleSystem>();
		});
		GameObject rocket = Shell("Rocket", explosion, false, 0);
		GameObject bomb = Shell("Bomb", explosion, true, 2);

		Player();
		foreach (string weapon in MenuScenes.WeaponNames) Weapon(weapon, bullet);
		Bot("Zombie", false, Ragdoll("ZombieRagdoll", true), bullet);
		Bot("GunBot", true, Ragdoll("GunBotRagdoll", true), bullet);
		SingleplayerAi(Ragdoll("AIRagdoll", false));
		Tank(bullet, rocket);
		Helicopter(bullet, bomb);

		Build.Prefab("ui/ScoreSlot", go => {
			ScorePlayerSlot s = go.AddComponent<ScorePlayerSlot>();
			s.Playername = Build.Text("Name", go.transform);
			s.Kills = Build.Text("Kills", go.transform);
			s.Deaths = Build.Text("Deaths", go.transform);
			s.Ping = Build.Text("Ping", go.transform);
			s.RankSprite = Build.Add<Image>("Rank", go.transform);
		});
		// NameplateBehaviour reads its own Text and its first child's Image.
		Build.Prefab("ui/Nameplate", go => {
			go.AddComponent<Text>();
			Build.Add<Image>("Rank", go.transform);
			go.AddComponent<NameplateBehaviour>();
		});
	}

	// ---- the player

	static void Player() {
		Build.Prefab("Player", go => {
			go.tag = "Player";
			go.AddComponent<PhotonView>();
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.center = new Vector3(0, 1, 0);
			cc.radius = 0.4f;
			cc.height = 2;
			go.AddComponent<PlayerNetworkController>();
			PlayerDamage damage = go.AddComponent<PlayerDamage>();
			FPScontroller motor = go.AddComponent<FPScontroller>();
			go.AddComponent<LadderPlayer>();
			go.AddComponent<AmmoDisplay>();

			GameObject capsule = Child(go, "Capsule", 0, 1.2f, 0);
			capsule.tag = "Capsule";
			CapsuleCollider c = capsule.AddComponent<CapsuleCollider>();
			c.radius = 0.5f;
			c.height = 1.2f;
			HitBox body = capsule.AddComponent<HitBox>();
			body.playerDamage = damage;
			body.maxDamage = 30;
			GameObject head = Child(go, "Head", 0, 2.05f, 0);
			Box(head, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
			HitBox hb = head.AddComponent<HitBox>();
			hb.playerDamage = damage;
			hb.maxDamage = 100;
			Child(go, "Body", 0, 1, 0).AddComponent<SkinnedMeshRenderer>();

			GameObject cam = Child(go, "Camera", 0, 1.6f, 0);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
			cam.AddComponent<CameraBob>();
			VehicleDetector detector = cam.AddComponent<VehicleDetector>();
			motor.cameraTransform = cam.transform;

			// The loadout's weapons are put under this holder when the player spawns.
			GameObject weapons = Child(cam, "Weapons", 0, 0, 0);
			Flashlight flashlight = weapons.AddComponent<Flashlight>();
			flashlight.flashLight = Build.Add<Light>("Light", weapons.transform);
			flashlight.flashLight.type = LightType.Spot;
			flashlight.OnOffAudio = Sound("FlashlightClick", 0.2f);
			detector.ObjectsToDisableWhenUsingVehicle = new List<GameObject> { weapons };
		});
	}

	// A weapon of the loadout (Resources "weapons/NAME"), held under the player's camera: its model, its
	// clips, and the gun that fires the bullet from its muzzle. The sniper also has a scope and its own clips.
	static void Weapon(string name, GameObject bullet) {
		Build.Prefab("weapons/" + name, go => {
			GameObject model = Child(go, "Model", 0, 0, 0);
			model.AddComponent<MeshRenderer>();
			Animation anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "Idle", "Fire", "Reload", "TakeIn", "TakeOut", "Reload_1_3", "Reload_2_3", "Reload_3_3" })
				anim.AddClip(new AnimationClip(clip, clip == "Fire" ? 0.2f : 1f), clip);
			go.AddComponent<WeaponScript>();
			WeaponSync gun = go.AddComponent<WeaponSync>();
			gun.firePoint = Child(go, "Muzzle", 0, 0, 0.5f).transform;
			gun.bullet = bullet;
			gun.fireSound = Sound(name + "Shot", 0.3f);
			go.AddComponent<WeaponAnimation>();
			if (name != "Sniper") return;
			go.AddComponent<SniperAnimation>();
			SniperScope scope = go.AddComponent<SniperScope>();
			scope.scopeTexture = new Texture2D(512, 512) { name = "Scope" };
			scope.objectsToDeactivate = new[] { model };
		});
	}

	// ---- bots

	// A multiplayer bot: a zombie that bites, or a soldier that shoots through its WeaponSync. Its head is
	// the child "Bone.003", which Bullet counts as a headshot.
	static void Bot(string name, bool guns, GameObject ragdoll, GameObject bullet) {
		Build.Prefab(name, go => {
			go.AddComponent<PhotonView>();
			NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
			agent.speed = 3;
			agent.stoppingDistance = guns ? 8 : 1.5f;
			Box(go, new Vector3(0, 0.9f, 0), new Vector3(0.8f, 1.8f, 0.8f));
			Box(Child(go, "Bone.003", 0, 2, 0), Vector3.zero, new Vector3(0.8f, 0.4f, 0.8f));
			Animation anim = go.AddComponent<Animation>();
			MultiplayerAi ai = go.AddComponent<MultiplayerAi>();
			ai.animation = anim;
			ai.usesGuns = guns;
			ai.ragdoll = ragdoll;
			ai.damage = 10;
			ai.distanceToNextPatrolPoint = 5;
			ai.soundVolume = 1;
			ai.aggroSoundDistance = 15;
			ai.clips = Clips(anim, "Run", "Reload", "React", "Idle");
			ai.walkClips = new[] { Walk(anim) };
			ai.attackClips = new[] { Attack(anim) };
			ai.hitReactSound = Sound(name + "Hurt");
			ai.attackSounds = new[] { Sound(name + "Attack") };
			ai.aggroSounds = new[] { Sound(name + "Aggro", 2) };
			ai.hitMark = Child(go, "HitMark", 0, 2.4f, 0);
			ai.hitMark.AddComponent<DisableHitTexture>();
			ai.hitMark.SetActive(false);
			Skin(go, false);
			if (guns) {
				WeaponSync gun = Child(go, "Gun", 0.2f, 1.5f, 0.3f).AddComponent<WeaponSync>();
				gun.firePoint = Child(gun.gameObject, "FirePoint", 0, 0, 0).transform;
				gun.bullet = bullet;
				gun.fireSound = Sound("BotGun", 0.3f);
			}
		});
	}

	// The singleplayer bot (AI.cs). randomTexture asks its root for a PhotonView, so it carries one.
	static void SingleplayerAi(GameObject ragdoll) {
		Build.Prefab("AI", go => {
			go.AddComponent<PhotonView>();
			NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
			agent.speed = 3;
			agent.stoppingDistance = 2;
			Box(go, Vector3.zero, new Vector3(0.8f, 2, 0.8f));
			Animation anim = go.AddComponent<Animation>();
			AI ai = go.AddComponent<AI>();
			ai.health = 40;
			ai.damage = 10;
			ai.AggroRadius = 15;
			ai.distanceToNextPatrolPoint = 4;
			ai.soundVolume = 1;
			ai.ragdoll = ragdoll;
			ai.clips = Clips(anim, "Run", "Reload", "React", "Idle");
			ai.walkClips = new[] { Walk(anim) };
			ai.attackClips = new[] { Attack(anim) };
			ai.hitReactSound = Sound("AIHurt");
			ai.attackSounds = new[] { Sound("AIAttack") };
			ai.aggroSounds = new[] { Sound("AIAggro", 2) };
			Skin(go, false);
		});
	}

	// A ragdoll wears the textures of the bot it replaces; networked ones carry a PhotonView.
	static GameObject Ragdoll(string name, bool networked) {
		return Build.Prefab(name, go => {
			if (networked) go.AddComponent<PhotonView>();
			Skin(go, true);
			go.AddComponent<WaitForDestroy>().lifeTime = 5;
		});
	}

	static void Skin(GameObject go, bool ragdoll) {
		randomTexture r = go.AddComponent<randomTexture>();
		r.isRagdoll = ragdoll;
		r.possibleTextures = skins;
		Transform m = Build.Obj("Model", go.transform).transform;
		r.headMesh = Build.Add<SkinnedMeshRenderer>("Head", m);
		r.bodyMesh = Build.Add<SkinnedMeshRenderer>("Body", m);
		r.hand01Mesh = Build.Add<SkinnedMeshRenderer>("Hand01", m);
		r.hand02Mesh = Build.Add<SkinnedMeshRenderer>("Hand02", m);
		r.leg01Mesh = Build.Add<SkinnedMeshRenderer>("Leg01", m);
		r.leg02Mesh = Build.Add<SkinnedMeshRenderer>("Leg02", m);
	}

	static TextureGroup Skins(string name) {
		return new TextureGroup {
			head = new Texture2D(64, 64) { name = name + "Head" }, body = new Texture2D(64, 64) { name = name + "Body" },
			hands = new Texture2D(64, 64) { name = name + "Hands" }, legs = new Texture2D(64, 64) { name = name + "Legs" }
		};
	}

	static Clip[] Clips(Animation anim, params string[] names) {
		Clip[] clips = new Clip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = Fill(new Clip(), anim, names[i], names[i] == "React" ? 0.5f : 1f, names[i] == "Reload" || names[i] == "React" ? WrapMode.Once : WrapMode.Loop);
		return clips;
	}

	static WalkClip Walk(Animation anim) {
		WalkClip c = Fill(new WalkClip(), anim, "Walk", 1, WrapMode.Loop);
		c.walkSpeed = 3;
		return c;
	}

	static AttackClip Attack(Animation anim) {
		AttackClip c = Fill(new AttackClip(), anim, "Attack", 1, WrapMode.Once);
		c.secondsToDoAttack = 0.5f;
		return c;
	}

	static T Fill<T>(T c, Animation anim, string name, float length, WrapMode mode) where T : Clip {
		c.name = name;
		c.animationClip = new AnimationClip(name, length, mode);
		c.wrapMode = mode;
		c.speed = 1;
		anim.AddClip(c.animationClip, name);
		return c;
	}

	// ---- vehicles

	static void Tank(GameObject bullet, GameObject rocket) {
		Build.Prefab("Tank", go => {
			go.tag = "Metal";
			go.AddComponent<PhotonView>();
			go.AddComponent<Rigidbody>();
			Box(go, new Vector3(0, 1.2f, 0), new Vector3(3, 1.6f, 5));
			VehicleBehaviour v = go.AddComponent<VehicleBehaviour>();
			v.CenterOfMass = new Vector3(0, 0.5f, 0);
			foreach (float x in new[] { -1.2f, 1.2f })
				foreach (float z in new[] { 1.8f, -1.8f }) {
					GameObject w = Child(go, "Wheel" + (z > 0 ? "F" : "R") + (x < 0 ? "L" : "R"), x, 0.4f, z);
					WheelCollider wc = w.AddComponent<WheelCollider>();
					wc.radius = 0.4f;
					v.Wheels.Add(new Wheel { collider = wc, Model = Child(w, "Model", 0, 0, 0), HasTraction = z < 0 });
				}
			GameObject turret = Child(go, "Turret", 0, 2.05f, 0);
			v.turret = turret.transform;
			Transform muzzle = Child(turret, "Muzzle", 0, 0, 3.2f).transform;
			v.Weapons.Add(new VehicleWeaponSet { Cooldown = 0.2f, ShootPos = new[] { muzzle }, Projectile = bullet, clip = Sound("TankGun", 0.3f) });
			v.Weapons.Add(new VehicleWeaponSet { Cooldown = 1.5f, InstantiateOverNetwork = true, ShootPos = new[] { muzzle }, Projectile = rocket, clip = Sound("TankRocket") });
			go.AddComponent<VehicleDamage>();
		});
	}

	static void Helicopter(GameObject bullet, GameObject bomb) {
		Build.Prefab("Helicopter", go => {
			go.tag = "Metal";
			go.AddComponent<PhotonView>();
			go.AddComponent<Rigidbody>();
			Box(go, new Vector3(0, 1.25f, 0), new Vector3(3, 2.5f, 5));
			AudioSource rotor = go.AddComponent<AudioSource>();
			rotor.clip = Sound("Rotor", 2);
			rotor.loop = true;
			rotor.playOnAwake = false;
			HelicopterBehaviour h = go.AddComponent<HelicopterBehaviour>();
			Transform left = Child(go, "GunL", -1, 0.5f, 3).transform, right = Child(go, "GunR", 1, 0.5f, 3).transform;
			h.ShootingPoints = new[] { left, right };
			h.Projectile = bullet;
			h.Weapons.Add(new VehicleWeaponSet { Cooldown = 0.15f, ShootPos = new[] { left, right }, Projectile = bullet, clip = Sound("HeliGun", 0.3f) });
			h.Weapons.Add(new VehicleWeaponSet { Cooldown = 2, InstantiateOverNetwork = true, ShootPos = new[] { Child(go, "Bay", 0, -0.6f, 0).transform }, Projectile = bomb, clip = Sound("HeliBomb") });
			go.AddComponent<HelicopterController>();
			go.AddComponent<VehicleDamage>();
		});
	}

	// A rocket (pushed forward, bursts on impact) or a bomb (falls, bursts when its fuse runs out).
	static GameObject Shell(string name, GameObject explosion, bool gravity, float fuse) {
		return Build.Prefab(name, go => {
			go.AddComponent<PhotonView>();
			go.AddComponent<Rigidbody>().useGravity = gravity;
			go.AddComponent<SphereCollider>().radius = gravity ? 0.3f : 0.15f;
			Projectile p = go.AddComponent<Projectile>();
			p.explosion = explosion;
			p.ApplyProjectileForceOnStart = !gravity;
			p.destroyDelay = fuse;
			p.objectsToDestroy = new GameObject[0];
			GameObject trail = Child(go, "Trail", 0, 0, -0.3f);
			trail.AddComponent<ParticleEmitter>();
			trail.AddComponent<DestroyAfter>().destroyAfter = 2;
		});
	}

	static GameObject Impact(string tag) {
		return Build.Prefab("impacts/" + tag, go => go.AddComponent<DestroyAfter>().destroyAfter = 3);
	}

	// ---- small helpers, also used by the map scene

	public static GameObject Child(GameObject parent, string name, float x, float y, float z) {
		GameObject go = Build.Obj(name, parent.transform);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) {
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	public static AudioClip Sound(string name, float length = 1) {
		return AudioClip.Create(name, length);
	}
}
