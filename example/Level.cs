// The host's level scenes (build indices 2, 4 and the tutorial 8): camera, hero prefabs, the object
// pool with its section prefabs and the pieces sections carry, the HUD. Art is blank placeholders.
using System.Collections.Generic;
using Assets;
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.EnemyScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.LevelScripts.PowerUps;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds a level scene on top of the common camera, dialog and loader. When tutorial is
        /// true, it also adds the three instruction triggers. The returned list is what Load
        /// switches on, in order.
        /// </summary>
        private static List<GameObject> Level(bool tutorial)
        {
            var roots = Common();
            // Common puts the camera first, so index 0 is the camera. The rain, spawner and
            // cleaner below are its children, so they move with it whenever Host.Frames sets the
            // camera's x to the hero's.
            var camera = roots[0];
            var rain = Obj("AcidRain", camera);
            var acid = rain.AddComponent<AcidRainScript>();
            acid.AcidDrops = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                // The three drops sit side by side at y 5. For i = 1, 2 and 3 the formula i * 2 -
                // 4 gives x -2, 0 and 2.
                var drop = Obj("AcidDrop" + i, rain).At(i * 2 - 4, 5);
                Renderer(drop);
                acid.AcidDrops.Add(drop);
            }
            // Spawner sits 14 units ahead of the camera and Cleaner 14 behind it. Each is a 1 × 20
            // trigger strip that travels with the camera.
            var spawner = Obj("Spawner", camera).At(14, 0);
            Box(spawner, 1, 20, true);
            spawner.AddComponent<SpawnScript>();
            var cleaner = Obj("Cleaner", camera, "Cleaner").At(-14, 0);
            Box(cleaner, 1, 20, true);
            cleaner.AddComponent<CleanerScript>();

            // The background is not a child of the camera. Instead, its ScrollScript is handed the
            // camera object.
            var background = Obj("Background");
            Renderer(background);
            var scroll = background.AddComponent<ScrollScript>();
            scroll.Camera = camera;

            var pool = Obj("ObjectPool");
            var pooling = pool.AddComponent<ObjectPoolingScript>();
            // The pooled bullet is built like any pickup but tagged Bullet. Its ShotScript starts
            // with an empty ignore list.
            var bullet = Pickup("Bullet", "Bullet");
            bullet.AddComponent<ShotScript>().IgnoreList = new List<GameObject>();
            pooling.Bullet = bullet;
            // Arrow, Impact and BirdFlock are bare prefabs; nothing is added to them here.
            pooling.Arrow = Engine.Prefab("Arrow");
            pooling.Coin = Coin(Engine.Prefab("Coin"));
            pooling.Chest = Chest(Engine.Prefab("Chest"));
            pooling.Magnet = Pickup("Magnet", "Collectable");
            pooling.Magnet.AddComponent<MagnetPowerUpScript>();
            pooling.DoubleCoin = Pickup("DoubleCoin", "Collectable");
            pooling.DoubleCoin.AddComponent<DoubleCoinsScript>();
            pooling.Invinsible = Pickup("Invinsible", "Collectable");
            pooling.Invinsible.AddComponent<InvinsibleBubblePowerUp>();
            pooling.Impact = Engine.Prefab("Impact");
            pooling.BirdFlock = Engine.Prefab("BirdFlock");
            pooling.FrontTrees = new List<GameObject> { Engine.Prefab("FrontTree1"), Engine.Prefab("FrontTree2") };
            // Each difficulty gets two section prefabs, built once here and held by the pool.
            // TestEnvironments is left as an empty list.
            pooling.EasyEnvironments = new List<GameObject> { EasySection1(), EasySection2() };
            pooling.MediumEnvironments = new List<GameObject> { MediumSection1(), MediumSection2() };
            pooling.HardEnvironments = new List<GameObject> { HardSection1(), HardSection2() };
            pooling.TestEnvironments = new List<GameObject>();

            // The first stretch of ground is 40 wide at x 10. It is tagged GroundEnv like every
            // section's ground and has a spawn point child.
            var ground = Obj("FirstGround", null, "GroundEnv").At(10, -1);
            Renderer(ground);
            Box(ground, 40, 1, false);
            Obj("GroundSpawnPoint", ground).At(20, 1).AddComponent<GroundSpawnPointScript>();
            // The chain above keeps only the added component. So the spawn point is fetched again
            // by its child name to give it a 1 × 1 trigger box.
            Box(ground.transform.Find("GroundSpawnPoint").gameObject, 1, 1, true);

            // Stands at x -8, behind the camera's start. It has a body and a tall trigger, and its
            // script is linked to the background's ScrollScript.
            var destroyer = Obj("VisibleDestroyer", null, "VisibleDestroyer").At(-8, 0);
            Body(destroyer);
            Box(destroyer, 1, 20, true);
            destroyer.AddComponent<VisibleDestroyerScript>().ScrollScript = scroll;

            // The spawner holds one prefab per hero. Hero gives each the Player tag, which
            // Host.Hero searches for.
            var spawn = Obj("PlayerSpawner").At(0, 0.1f);
            var heroes = spawn.AddComponent<PlayerSpawner>();
            heroes.JackLebeck = Hero("JackLebeck");
            heroes.AliciaLebeck = Hero("AliciaLebeck");
            heroes.SigmundVonLaunbjerg = Hero("SigmundVonLaunbjerg");

            var tilt = Obj("TiltHint");
            Renderer(tilt);
            tilt.AddComponent<ShowTiltUIScript>();
            var tiltUp = Obj("TiltUpHint");
            Renderer(tiltUp);
            tiltUp.AddComponent<ShowTiltUPUIScript>();

            // This order, after camera, dialog and loader, is the order Load activates the roots
            // in.
            roots.AddRange(new[] { background, pool, ground, destroyer, spawn, Hud(), tilt, tiltUp });
            // Only the tutorial scene, build index 8, gets these triggers. They stand at x 4, 12
            // and 24, and only the last is marked as the ending.
            if (tutorial)
            {
                roots.Add(TutorialTrigger("TutorialJump", "Jumping", "Press Space to jump, and again in the air to double jump.", false).At(4, 0));
                roots.Add(TutorialTrigger("TutorialSlide", "Sliding", "Hold Left Control to slide under low obstacles.", false).At(12, 0));
                roots.Add(TutorialTrigger("TutorialEnd", "Well done!", "That is all you need to know.", true).At(24, 0));
            }
            return roots;
        }

        /// <summary>
        /// Builds a 1 × 10 trigger that holds a dialog title, a text and a blank icon named after
        /// the trigger. Ending marks the closing one. Host's touch command with the trigger's name
        /// fires it against the hero.
        /// </summary>
        private static GameObject TutorialTrigger(string name, string title, string description, bool ending)
        {
            var go = Obj(name);
            Box(go, 1, 10, true);
            var trigger = go.AddComponent<TutorialDescriptionTriggerScript>();
            trigger.Title = title;
            trigger.Description = description;
            trigger.Icon = Blank(name);
            trigger.EndingDialog = ending;
            return go;
        }

        /// <summary>
        /// Builds the HUD root with GuiScript and each element it is wired to. The names given here
        /// are the ones Host.Look and Host.Click match against.
        /// </summary>
        private static GameObject Hud()
        {
            var hud = Obj("HUD");
            var gui = hud.AddComponent<GuiScript>();
            gui.LifeLostText = Label("LifeLost", hud);
            // Local helper that makes a child of the HUD with a renderer.
            GameObject Sprite(string name) { var go = Obj(name, hud); Renderer(go); return go; }
            gui.Star1 = Sprite("Star1");
            gui.Star2 = Sprite("Star2");
            gui.Star3 = Sprite("Star3");
            gui.Star3Back = Sprite("Star3Back");
            gui.Heart1 = Sprite("Heart1");
            gui.Heart2 = Sprite("Heart2");
            gui.Heart3 = Sprite("Heart3");
            gui.Heart4 = Sprite("Heart4");
            gui.Heart4Back = Sprite("Heart4Back");
            gui.CoinsText = Label("Coins", hud);
            gui.ScoreText = Label("Score", hud);
            gui.MultiplierText = Label("Multiplier", hud);
            gui.PauseButton = Button("PauseButton", hud, "Pause");
            gui.RootPanel = Obj("Abilities", hud);
            // Four ability buttons sit under the Abilities panel, labelled "Ability 1" to "Ability
            // 4". The Image on each button is handed over alongside the button itself.
            var buttons = new Button[4];
            for (int i = 0; i < 4; i++) buttons[i] = Button("Ability" + (i + 1), gui.RootPanel, "Ability " + (i + 1));
            gui.Activatable1 = buttons[0];
            gui.Activatable2 = buttons[1];
            gui.Activatable3 = buttons[2];
            gui.Activatable4 = buttons[3];
            gui.Activatable1Image = buttons[0].GetComponent<Image>();
            gui.Activatable2Image = buttons[1].GetComponent<Image>();
            gui.Activatable3Image = buttons[2].GetComponent<Image>();
            gui.Activatable4Image = buttons[3].GetComponent<Image>();
            gui.ToBeatPanel = Obj("ToBeat", hud);
            gui.ToBeatImage = Picture("ToBeatPicture", gui.ToBeatPanel);
            gui.ToBeatText = Label("ToBeatText", gui.ToBeatPanel);
            // Three power-up pictures are created, each with a "Time" label under it. None of them
            // is stored in a field.
            for (int i = 1; i <= 3; i++) Label("Time", Picture("PowerUp" + i, hud).gameObject);
            return hud;
        }

        /// <summary>
        /// Builds a hero prefab: Player tag, a body with gravity scale 3, two solid boxes, the
        /// control scripts, check points and three power-up children.
        /// </summary>
        private static GameObject Hero(string name)
        {
            var hero = Engine.Prefab(name);
            hero.tag = "Player";
            Renderer(hero);
            Body(hero).gravityScale = 3;
            hero.AddComponent<Animator>();
            Box(hero, 0.5f, 1, false);
            // The second solid box, with its own size, is the collider passed on as the
            // character's TopCollider.
            var top = Box(hero, 0.5123952f, 0.7578943f, false);
            var character = hero.AddComponent<PlatformerCharacter2D>();
            character.TopCollider = top;
            hero.AddComponent<Platformer2DUserControl>();
            // The check points sit 0.6 below and 0.6 above the hero's position.
            Obj("GroundCheck", hero).At(0, -0.6f);
            Obj("CeilingCheck", hero).At(0, 0.6f);
            var bubble = Obj("InvinsibleBubbleOnBoy", hero);
            // The invincibility bubble's renderer starts at alpha 0, with a circle trigger of its
            // own.
            Renderer(bubble).color = new Color(1, 1, 1, 0);
            bubble.AddComponent<CircleCollider2D>().isTrigger = true;
            bubble.AddComponent<InvinsibleBubblePowerUpActiveScript>();
            // JetShoes, BlackHole and Nuke all start inactive, and the character script holds each
            // one. BlackHole's circle trigger has radius 3.
            character.JetShoeAnimationObject = Obj("JetShoes", hero, active: false);
            var hole = Obj("BlackHole", hero, active: false);
            var holeCollider = hole.AddComponent<CircleCollider2D>();
            holeCollider.isTrigger = true;
            holeCollider.radius = 3;
            hole.AddComponent<BlackHoleScript>();
            character.BlackHole = hole;
            var nuke = Obj("Nuke", hero, active: false);
            nuke.AddComponent<Animator>();
            nuke.AddComponent<NukeScript>();
            character.Nuke = nuke;
            return hero;
        }

        /// <summary>A pooled or placed thing the player can touch: body, trigger and sprite.</summary>
        private static GameObject Pickup(string name, string tag, GameObject parent = null)
        {
            // With no parent, the pickup is a standalone prefab, as the pool uses. With a parent,
            // it is placed inside that object. Either way it gets the tag, a renderer, a body and
            // a 1 × 1 trigger box.
            var go = parent == null ? Engine.Prefab(name) : Obj(name, parent);
            go.tag = tag;
            Renderer(go);
            Body(go);
            Box(go, 1, 1, true);
            return go;
        }

        /// <summary>
        /// Equips an existing object as a coin: Collectable tag, body, circle trigger and
        /// CoinScript. The pool's coin prefab and the coins placed in sections share this setup.
        /// </summary>
        private static GameObject Coin(GameObject go)
        {
            go.tag = "Collectable";
            Renderer(go);
            Body(go);
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            go.AddComponent<CoinScript>();
            return go;
        }

        private static GameObject Chest(GameObject go)
        {
            go.tag = "Collectable";
            // The chest records the sprite its renderer starts with. Unlike Pickup and Coin, it
            // gets no body.
            go.AddComponent<ChestScript>().InitialSprite = Renderer(go).sprite;
            go.AddComponent<Animator>();
            Box(go, 1, 1, true);
            return go;
        }

        /// <summary>A section root with its ground and the spawn point at its end.</summary>
        private static GameObject Section(string name, out GameObject ground)
        {
            // Builds a section root prefab with EnvironmentScript. The ground is returned through
            // out so HardSection1 can hand it to its worm.
            var section = Engine.Prefab(name);
            Renderer(section);
            section.AddComponent<EnvironmentScript>();
            // The ground is placed at x 6 and is 12 wide. Centred there, it reaches 6 + 12 / 2 =
            // 12, which is where the spawn point is put.
            ground = Obj("Ground", section, "GroundEnv").At(6, -1);
            Renderer(ground);
            Box(ground, 12, 1, false);
            var point = Obj("GroundSpawnPoint", section).At(12, 0);
            Box(point, 1, 1, true);
            point.AddComponent<GroundSpawnPointScript>();
            return section;
        }

        /// <summary>
        /// Makes a 1 × 1 child of a section at (x, y). It is a trigger by default and solid when
        /// trigger is false; a null tag is passed straight to Obj.
        /// </summary>
        private static GameObject Piece(string name, GameObject section, float x, float y, string tag = null, bool trigger = true)
        {
            var go = Obj(name, section, tag).At(x, y);
            Renderer(go);
            Box(go, 1, 1, trigger);
            return go;
        }

        /// <summary>
        /// Creates an enemy at y 0, named ShootingEnemy when shooter is set and Enemy otherwise.
        /// Host commands match these names. It is tagged Enemy, with gravity 3 and a solid box.
        /// </summary>
        private static GameObject Enemy(GameObject section, float x, bool shooter)
        {
            var enemy = Obj(shooter ? "ShootingEnemy" : "Enemy", section, "Enemy").At(x, 0);
            Renderer(enemy);
            Body(enemy).gravityScale = 3;
            Box(enemy, 1, 1, false);
            enemy.AddComponent<BasicEnemyScript>().Shooter = shooter;
            return enemy;
        }

        private static GameObject EasySection1()
        {
            var section = Section("EasySection1", out _);
            // Three coins are placed at x 2, 3 and 4, all at y 1.
            for (int i = 0; i < 3; i++) Coin(Obj("Coin", section).At(2 + i, 1));
            // The star is a separate prefab, not a child of the section. Only StarSpawnerScript
            // holds it.
            var star = Engine.Prefab("Star");
            Renderer(star);
            Body(star);
            Box(star, 1, 1, true);
            star.AddComponent<StarScript>();
            Obj("StarSpawner", section).At(6, 2).AddComponent<StarSpawnerScript>().Star = star;
            // The spawner lists the same three power-up types the pool keeps prefabs for: magnet,
            // double coin and invincibility.
            Obj("PowerUpSpawner", section).At(8, 2).AddComponent<PowerUpSpawner>().PowerUps =
                new List<ObjectPoolType> { ObjectPoolType.MAGNET, ObjectPoolType.DOUBLE_COIN, ObjectPoolType.INVINSIBLE };
            var doors = Obj("DoorSpawner", section).At(10, 0).AddComponent<DoorSpawner>();
            // The secret door is a child of the door spawner, placed at (0, 0) and given
            // NextLevelDoorScript.
            doors.Door = Piece("SecretDoor", doors.gameObject, 0, 0);
            doors.Door.AddComponent<NextLevelDoorScript>();
            Piece("SafePlaceTrigger", section, 11, 3);
            // Tube is a trigger. NormalView, at the same spot, is solid and held by TubeScript.
            var tube = Piece("Tube", section, 4, 0);
            tube.AddComponent<TubeScript>().NormalView = Piece("NormalView", section, 4, 0, null, false);
            // TiltTrigger, near the section's start, is handed the section object itself.
            Piece("TiltTrigger", section, 1, 0).AddComponent<TiltTriggerScript>().Environment = section;
            return section;
        }

        private static GameObject EasySection2()
        {
            var section = Section("EasySection2", out _);
            // Adds a walking enemy at x 3 and solid spikes at x 5.
            Enemy(section, 3, false);
            Piece("Spikes", section, 5, 0, null, false).AddComponent<SpikeBlockScript>();
            // The hole sits below ground level at y -2, as a trigger with PlayerCleanerScript.
            Piece("Hole", section, 7, -2).AddComponent<PlayerCleanerScript>();
            // The box is tagged NoneGroundEnv rather than GroundEnv. It is solid, with an animator
            // and the script's default health.
            var box = Piece("Box", section, 9, 0, "NoneGroundEnv", false);
            box.AddComponent<Animator>();
            box.AddComponent<KillableEnvironmentScript>();
            var tube = Piece("Tube2", section, 10, 0);
            var tubeScript = tube.AddComponent<TubeType2Script>();
            // The chest sits at x 10, Tube2's x, built by the same Chest setup as the pool's
            // chest. InsideTube, at the same spot, is solid.
            tubeScript.Chest = Chest(Obj("Chest", section).At(10, 0));
            tubeScript.InsideTube = Piece("InsideTube", section, 10, 0, null, false);
            return section;
        }

        private static GameObject MediumSection1()
        {
            var section = Section("MediumSection1", out _);
            // A shooting enemy is placed at x 4.
            Enemy(section, 4, true);
            // The volcano is solid and fires left, with TimePrShot set to 1 and an empty ignore
            // list.
            var volcano = Piece("Volcano", section, 8, 0, null, false).AddComponent<VolcanoScript>();
            volcano.TimePrShot = 1;
            volcano.ShotDirection = Direction.LEFT;
            volcano.IgnoreList = new List<GameObject>();
            // Both blocks are tagged GroundEnv and have bodies. MovingBlock keeps the default
            // setting; TouchBlock turns ActivateOnTouch on.
            var block = Piece("MovingBlock", section, 6, 1, "GroundEnv", false);
            Body(block);
            block.AddComponent<VerticalMovingBlockScript>();
            var touchBlock = Piece("TouchBlock", section, 10, 1, "GroundEnv", false);
            Body(touchBlock);
            touchBlock.AddComponent<VerticalMovingBlockScript>().ActivateOnTouch = true;
            return section;
        }

        private static GameObject MediumSection2()
        {
            var section = Section("MediumSection2", out _);
            // The door system sits at x 4. Its door and both buttons are made as its children.
            var doors = Obj("DoorSystem", section).At(4, 0);
            var system = doors.AddComponent<DoorSystemScript>();
            system.Door = Piece("Door", doors, 3, 0, "GroundEnv", false);
            Body(system.Door);
            system.DoorOpenerButton = Piece("DoorButton1", doors, 0, 0);
            system.DoorOpenerButton.AddComponent<DoorOpenerScript>();
            // Each opener button has a "Used" twin at the same spot without DoorOpenerScript. The
            // system holds both versions.
            system.DoorOpenerButtonUsed = Piece("DoorButton1Used", doors, 0, 0);
            system.DoorOpenerButton2 = Piece("DoorButton2", doors, 1, 0);
            system.DoorOpenerButton2.AddComponent<DoorOpenerScript>();
            system.DoorOpenerButton2Used = Piece("DoorButton2Used", doors, 1, 0);
            // The pulsing hazard is a sprite with a circle trigger.
            var pulse = Obj("PulsingHazard", section).At(8, 1);
            Renderer(pulse);
            pulse.AddComponent<CircleCollider2D>().isTrigger = true;
            pulse.AddComponent<PulsingKillerHazardScript>();
            // The downwards bullet is a prefab outside the section. It is handed to the shooter
            // placed at (10, 4).
            var drop = Engine.Prefab("DownwardsBullet");
            Renderer(drop);
            Body(drop);
            Box(drop, 0.5f, 0.5f, true);
            drop.AddComponent<DownwardsBulletScript>();
            Piece("DownwardsShooter", section, 10, 4).AddComponent<DownwardsShootingHarzardScript>().Bullet = drop;
            return section;
        }

        private static GameObject HardSection1()
        {
            // The ground returned through out becomes the worm's Container.
            var section = Section("HardSection1", out var ground);
            var worm = Piece("Worm", section, 4, -1, null, false);
            var walk = worm.AddComponent<WormWalkScript>();
            // The body that Body returns for the worm goes to WormWalkScript, along with speed 2.
            walk.Rigidbody = Body(worm);
            walk.Container = ground;
            walk.Speed = 2;
            // The killer wall is a trigger.
            Piece("KillerWall", section, 8, 0).AddComponent<KillerWallScript>();
            var movable = Piece("MovableBox", section, 10, 0, "NoneGroundEnv", false);
            movable.AddComponent<Animator>();
            // Unlike EasySection2's Box, which keeps the default health, this box starts with
            // StartHealth 3.
            movable.AddComponent<KillableEnvironmentScript>().StartHealth = 3;
            return section;
        }

        private static GameObject HardSection2()
        {
            var section = Section("HardSection2", out _);
            // A walker stands at x 3 and a shooter at x 7, followed by coins at x 9, 10 and 11.
            Enemy(section, 3, false);
            Enemy(section, 7, true);
            for (int i = 0; i < 3; i++) Coin(Obj("Coin", section).At(9 + i, 1));
            return section;
        }
    }
}
