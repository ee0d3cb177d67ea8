using UnityEngine;

/// <summary>
/// The prefabs that scripts load with Resources.Load, registered under their paths, with the
/// components and children their scripts use.
/// </summary>
public static class Prefabs
{
	const string fireProjectile = "Prefabs/Characters/Vanness/FireProjectile";

	// Registers each prefab once; after Engine.Reset (which clears them) it registers them again
	public static void RegisterAll()
	{
		if (Resources.Load(fireProjectile) != null)
			return;

		Resources.RegisterPrefab(fireProjectile, FireProjectile("FireProjectile", 1f));
		Resources.RegisterPrefab("Prefabs/Characters/Vanness/FireProjectileBig", FireProjectile("FireProjectileBig", 2f));
		Resources.RegisterPrefab("Prefabs/Characters/Vanness/WaterProjectile", WaterProjectile("WaterProjectile", 1f));
		Resources.RegisterPrefab("Prefabs/Characters/Vanness/WaterProjectileBig", WaterProjectile("WaterProjectileBig", 2f));
		Resources.RegisterPrefab("Prefabs/Monsters/BrightForest/LeafBullet", MonsterBullet("LeafBullet", "Leaf").AddComponent<Script_LeafBullet>().gameObject);
		Resources.RegisterPrefab("Prefabs/Monsters/DarkForest/FireBullet", MonsterBullet("FireBullet", "Fireball").AddComponent<Script_FireBullet>().gameObject);
	}

	// A flying body: no gravity, a trigger that the scripts' OnTriggerEnter2D sees
	static GameObject Projectile(string name, float scale)
	{
		GameObject go = new GameObject(name);
		go.transform.localScale = new Vector3(scale, scale, 1f);
		go.AddComponent<Rigidbody2D>().gravityScale = 0f;
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.isTrigger = true;
		circle.radius = 0.2f;
		return go;
	}

	// The ball's animator: flying until the "Explosion" trigger, then "explo" (which the scripts wait for)
	static void Ball(GameObject projectile, string name)
	{
		GameObject ball = Common.Child(projectile, name);
		ball.AddComponent<SpriteRenderer>();
		Animator animator = ball.AddComponent<Animator>();
		animator.AddState("fly", 0.5f, true);
		animator.AddState("explo", 0.5f);
		animator.AddTransition("Explosion", "explo");
	}

	static ParticleSystem Particles(GameObject parent, string name, float duration, bool loop)
	{
		ParticleSystem particles = Common.Child(parent, name).AddComponent<ParticleSystem>();
		particles.duration = duration;
		particles.loop = loop;
		particles.playOnAwake = loop;
		return particles;
	}

	static GameObject FireProjectile(string name, float scale)
	{
		GameObject go = Projectile(name, scale);
		Ball(go, "Fireball");
		ParticleSystem explosion = Particles(go, "FireballExplosion", 0.5f, false);
		ParticleSystem trail = Particles(go, "FireballTrail", 1f, true);
		Script_FireProjectile script = go.AddComponent<Script_FireProjectile>();
		Common.SetField(script, "fireballExplosion", explosion);
		Common.SetField(script, "fireballTrail", trail);
		return go;
	}

	static GameObject WaterProjectile(string name, float scale)
	{
		GameObject go = Projectile(name, scale);
		Ball(go, "Waterball");
		ParticleSystem trail = Particles(go, "WaterballTrail", 1f, true);
		Script_WaterProjectile script = go.AddComponent<Script_WaterProjectile>();
		Common.SetField(script, "waterballTrail", trail);
		return go;
	}

	// A monster's shot: it hurts the player (its tag holds "Monster"); projectiles pass it by
	static GameObject MonsterBullet(string name, string child)
	{
		GameObject go = Projectile(name, 1f);
		go.tag = "MonsterBullet";
		Common.Child(go, child).AddComponent<SpriteRenderer>();
		return go;
	}
}
