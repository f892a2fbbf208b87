/*
 * Builds the world half of the scene: the named layers, the event system, two cameras, the player
 * with its controller, the pooled prefabs and the arena. World needs Canvases to have run first,
 * because it hands the controller UI pieces that the UI half stored and wires the attack and dash
 * buttons to it. Prefabs builds each template once and registers it with the pool manager under a
 * name and a count. Obj and Sprite mirror Ui and Picture, but give world objects a plain
 * Transform.
 */
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets._2D;

/// <summary>
/// The world of the game's scene: the camera, the player, the first-bite hint arrows, the prefabs the pool
/// manager copies (fighter, potions, crate, particles) and the water pools, with their tags and layers.
/// </summary>
public partial class GameScene
{
    /// <summary>
    /// These numbers both define the named layers and are used to place crates and ponds on them; a
    /// layer number must lie from 0 to 31.
    /// </summary>
    public const int CrateLayer = 8, PoolLayer = 9;

    Camera gameCamera;
    EventSystem eventSystem;
    Human player;
    GameObject crateTemplate;
    ParticleSystem takeDamageTemplate;
    Transform gainHealthTemplate;

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        // World objects get a plain Transform, not the RectTransform that Ui gives.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static SpriteRenderer Sprite(string name, Transform parent, float units = 1f, bool active = true)
    {
        // units is the sprite's width in world units, as in Art; the bars use 0.2 and the ponds 5.
        var renderer = Add<SpriteRenderer>(Obj(name, parent, active));
        renderer.sprite = Art(name, units);
        return renderer;
    }

    static TextMesh Text3D(string name, Transform parent, float y)
    {
        var text = Add<TextMesh>(Obj(name, parent));
        // A TextMesh draws through a MeshRenderer on the same object, so one is added.
        Add<MeshRenderer>(text.gameObject);
        text.transform.localPosition = new Vector3(0, y, 0);
        return text;
    }

    internal void World()
    {
        // The layers are defined first so they exist by the time Prefabs and Arena put objects on
        // them.
        StandIn.Layers.Define(CrateLayer, "Crate");
        StandIn.Layers.Define(PoolLayer, "Pool");

        eventSystem = Add<EventSystem>(Obj("EventSystem", null));
        gameCamera = Add<Camera>(Obj("GameCamera", null));
        // Tagging it MainCamera makes it the camera Camera.main returns.
        gameCamera.tag = "MainCamera";
        gameCamera.orthographicSize = 10;
        // At z -10 it sits in front of the z 0 plane and looks along +z toward the sprites.
        gameCamera.transform.position = new Vector3(0, 0, -10);
        Add<Follow2DCamera>(gameCamera.gameObject);
        // The camera for the unlocked skin screenshot starts inactive.
        screenshotCamera = Add<Camera>(Obj("UnlockedSkinCamera", null, false)).gameObject;

        player = Fighter("Player");
        // The player is hidden before PlayerController is added, so the controller's Awake waits
        // until the player is shown; the fields set below are in place by then.
        player.gameObject.SetActive(false);
        var controller = Add<PlayerController>(player.gameObject);
        controller.gameCamera = gameCamera;
        controller.playerHuman = player;
        controller.minZoomValue = 15;
        controller.initialZoomFactor = 10;
        controller.levelBarImage = levelBarImage;
        controller.levelBarText = levelBarText;
        controller.meleeAttackGlowImage = attackGlow;
        controller.skillButton = dashButton;
        // Each out argument fills the controller's arrow field with the arrow child of the
        // indicator that is returned.
        controller.healthFoodIndicator = Indicator("HealthFoodIndicator", out controller.healthFoodArrow);
        controller.crateIndicator = Indicator("CrateIndicator", out controller.crateArrow);

        // Both entries go into one EventTrigger on the attack button, so pressing calls
        // AttackButtonDown and releasing calls AttackButtonUp.
        Trigger(ui.gamePanel.attackButton.gameObject, EventTriggerType.PointerDown, controller, "AttackButtonDown");
        Trigger(ui.gamePanel.attackButton.gameObject, EventTriggerType.PointerUp, controller, "AttackButtonUp");
        Wire(dashButton.onClick, controller, "SkillButtonClick");
    }

    // A bobbing arrow over the nearest potion or crate until the player first bites one.
    static Transform Indicator(string name, out Transform arrow)
    {
        // The indicator is a hidden root object 1.5 units up.
        var indicator = Obj(name, null, false).transform;
        indicator.position = new Vector3(0, 1.5f, 0);
        // The arrow's name comes from the indicator's name: "CrateIndicator" gives a one-unit
        // arrow sprite named CrateArrow.
        arrow = Sprite(name.Replace("Indicator", "Arrow"), indicator).transform;
        return indicator;
    }

    // A fighter as the player object and the fighter prefab hold it: the body that turns and grows with its bite
    // trigger, the body collider, and the parts that stay upright (head, name, bars, first-rank cursor), the dash
    // trail and the max-level sparkles.
    static Human Fighter(string name)
    {
        var root = Obj(name, null);
        // The Rigidbody2D, the Human and the Human's own Target all sit on the root object.
        Add<Rigidbody2D>(root);
        var human = Add<Human>(root);
        human.selfTarget = Add<Target>(root);

        human.body = Sprite("Body", root.transform).transform;
        // The attack trigger is a child of Body, so it turns and scales with it; it starts
        // inactive.
        var trigger = Obj("AttackTrigger", human.body, false);
        trigger.tag = "AttackTrigger";
        human.attackTrigger = Add<BoxCollider2D>(trigger);
        human.attackTrigger.isTrigger = true;
        // The offset is in Body's local space, so it moves with the body's rotation.
        human.attackTrigger.offset = new Vector2(0, -0.8f);
        Add<AttackTrigger>(trigger);
        var bodyCollider = Obj("BodyCollider", root.transform);
        // The body collider sits on its own child, tagged Body so it can be told apart from the
        // attack trigger.
        bodyCollider.tag = "Body";
        human.bodyCollider = Add<CircleCollider2D>(bodyCollider);

        // Container is a sibling of Body, not its child.
        human.container = Obj("Container", root.transform).transform;
        human.headAnimation = Add<SkeletonAnimation>(Obj("Head", human.container));
        Add<MeshRenderer>(human.headAnimation.gameObject);
        human.playerName = Text3D("Name", human.container, 1.2f);
        human.indicatorText = Text3D("Indicator", human.container, 2f);
        human.barsContainer = Obj("Bars", human.container);
        // The bars sit 1.2 units below the container; each bar sprite is 0.2 units wide before any
        // scaling.
        human.barsContainer.transform.localPosition = new Vector3(0, -1.2f, 0);
        var bars = human.barsContainer.transform;
        human.staminaBarBackground = Sprite("StaminaBarBackground", bars, 0.2f);
        human.staminaBar = Sprite("StaminaBar", bars, 0.2f);
        human.staminaGlow = Sprite("StaminaGlow", bars, 0.2f);
        human.healthBar = Sprite("HealthBar", bars, 0.2f);
        human.healthGlow = Sprite("HealthGlow", bars, 0.2f);
        // The water icon in the bars starts hidden.
        human.waterIcon = Sprite("WaterIcon", bars, 0.3f, false);
        human.firstRankCursor = Sprite("FirstRankCursor", human.container).gameObject;

        human.trail = Add<TrailRenderer>(Obj("Trail", root.transform, false));
        // The particle sits inside MaxLevelFx, which starts inactive, so it shows only once that
        // parent is turned on.
        human.maxLevelParticle = Obj("MaxLevelParticle", Obj("MaxLevelFx", root.transform, false).transform);
        Add<ParticleSystem>(human.maxLevelParticle);
        return human;
    }

    void Prefabs(PoolManager pools)
    {
        var fighter = Fighter("Fighter");
        // The pooled fighter has the same build as the player, with a Brain added instead of a
        // PlayerController.
        Add<Brain>(fighter.gameObject).movementDecisionRate = 2;
        Pool(pools, "Human", fighter.gameObject, GameManager.NUMBER_OF_HUMANS);

        var health = Sprite("HealthPotion", null).gameObject;
        health.tag = "HealthPotion";
        Add<HealthPotion>(health).rgbd = Add<Rigidbody2D>(health);
        Add<CircleCollider2D>(health).radius = 0.4f;
        // The pool is filled with 150 health potions and 40 stamina potions.
        Pool(pools, "HealthPotion", health, 150);

        var stamina = Sprite("StaminaPotion", null).gameObject;
        Add<Rigidbody2D>(stamina).mass = 1000;
        var staminaPotion = Add<StaminaPotion>(stamina);
        staminaPotion.collider2d = Add<CircleCollider2D>(stamina);
        ((CircleCollider2D)staminaPotion.collider2d).radius = 0.4f;
        Pool(pools, "StaminaPotion", stamina, 40);

        crateTemplate = Obj("Crate", null);
        crateTemplate.tag = "Crate";
        // The crate template stays in a field and goes on the crate layer that World defined.
        crateTemplate.layer = CrateLayer;
        var crate = Add<Crate>(crateTemplate);
        crate.sprt = Add<SpriteRenderer>(crateTemplate);
        crate.maxHealth = 3;
        Add<Rigidbody2D>(crateTemplate).mass = 100;
        Add<Target>(crateTemplate).targetType = Target.TargetType.Crate;
        Add<BoxCollider2D>(crateTemplate).size = new Vector2(2, 2);
        Pool(pools, "Crate", crateTemplate, GameManager.NUMBER_OF_CRATES);

        // Only these particle pools are created with willGrow set.
        takeDamageTemplate = Particles(pools, "TakeDamageParticle", 30);
        gainHealthTemplate = Particles(pools, "GainHealthParticle", 5).transform;
    }

    // A burst of particles that hands itself back to its pool when it stops.
    static ParticleSystem Particles(PoolManager pools, string name, int count)
    {
        var go = Obj(name, null);
        var particles = Add<ParticleSystem>(go);
        // main is a struct, but its setters write through to the particle system, so changing this
        // copy changes the system.
        var main = particles.main;
        main.loop = false;
        main.duration = 0.5f;
        Add<ParticleDespawner>(go);
        // The pool is told it may grow, so more bursts can be made once the count is used up.
        Pool(pools, name, go, count, true);
        return particles;
    }

    static void Pool(PoolManager pools, string name, GameObject prefab, int count, bool willGrow = false)
    {
        // Each call marks the template and then appends one entry to the pool manager's list, in
        // call order.
        Engine.MarkPrefab(prefab);
        pools.pools.Add(new PoolManager.PoolItem { name = name, prefab = prefab, count = count, willGrow = willGrow });
    }

    // The arena's walls, and ponds that spill stamina potions; fighters bump into both.
    static void Arena()
    {
        // The top wall is centred at y 62 and is 4 high, so it covers y 60 to 64 and x -64 to 64.
        // Together the four walls enclose the square from -60 to 60 on both axes.
        foreach (var (position, size) in new[] { (new Vector2(0, 62), new Vector2(128, 4)), (new Vector2(0, -62), new Vector2(128, 4)), (new Vector2(62, 0), new Vector2(4, 128)), (new Vector2(-62, 0), new Vector2(4, 128)) })
        {
            var wall = Obj("Wall", null);
            wall.transform.position = position;
            Add<BoxCollider2D>(wall).size = size;
        }

        foreach (var position in new[] { new Vector2(-30, 25), new Vector2(28, 30), new Vector2(-25, -30), new Vector2(32, -22) })
        {
            // With units set to 5, each pond sprite is 5 units wide, matching the collider's
            // radius of 2.5.
            var pool = Sprite("WaterPool", null, 5f).gameObject;
            pool.transform.position = position;
            pool.tag = "Pool";
            // Each pond is tagged Pool and goes on the pool layer that World defined.
            pool.layer = PoolLayer;
            Add<CircleCollider2D>(pool).radius = 2.5f;
            Add<Pool>(pool);
        }
    }
}
