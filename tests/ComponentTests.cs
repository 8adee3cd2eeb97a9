/*
 * Exercises the game's components inside the stub engine: each test builds a scene with
 * Host.Build, advances it with Host.Run or Host.Step, and then checks positions, rotations, shot
 * counts, flags and log lines. Helpers create tagged objects on the ground plane, players with
 * separate gun and missile controllers, two-point waypoint loops and enemies with turrets and a
 * target building. Near and Aims compare vectors within 0.01, so small drift in the stub's
 * quaternion math does not fail a test. The prefs test works on singletons and saved files before
 * it builds anything.
 */
using System.IO;
using BayatGames.SaveGamePro;
using BayatGames.SaveGamePro.Examples;
using DG.Tweening;
using HWRWeaponSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ComponentTests : GameTest
    {
        /// <summary>
        /// Passes when the two points lie within 0.01 world units of each other; the failure
        /// message shows both through Vector3's two-decimal ToString.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " vs " + actual);
        }

        /// <summary>
        /// Compares unit vectors, so only direction counts: from.forward must point at to's world
        /// position at any distance.
        /// </summary>
        static void Aims(Transform from, Transform to)
        {
            Near((to.position - from.position).normalized, from.forward);
        }

        /// <summary>
        /// Sets the world position (x, 0, z), so under a parent the position setter converts it
        /// into the parent's local frame; the tag defaults to "Untagged".
        /// </summary>
        static GameObject At(string name, float x, float z, string tag = "Untagged", GameObject parent = null)
        {
            GameObject go = Make(name, parent);
            go.transform.position = new Vector3(x, 0, z);
            go.tag = tag;
            return go;
        }

        /// <summary>
        /// The player stands at (0, 0, z) turned yaw degrees about y. The gun controller sits on
        /// the player itself and the missile controller on a child named Missile, so the two shot
        /// counts stay apart.
        /// </summary>
        static PlayerMethods Player(float z, float yaw)
        {
            var player = At("Player", 0, z, "Player").AddComponent<PlayerMethods>();
            player.transform.rotation = Quaternion.Euler(0, yaw, 0);
            player.guns = new[] { Make("GunL", player.gameObject), Make("GunR", player.gameObject) };
            player.weaponControllerForGuns = player.gameObject.AddComponent<WeaponController>();
            player.weaponControllerForMissile = Add<WeaponController>("Missile", player.gameObject);
            return player;
        }

        /// <summary>
        /// Each point names the other as nextPoint, which gives a closed loop of two stops; both
        /// points get the same tag.
        /// </summary>
        static GameObject[] Waypoints(float x1, float z1, float x2, float z2, string tag)
        {
            GameObject a = At("WP1", x1, z1, tag);
            GameObject b = At("WP2", x2, z2, tag);
            a.AddComponent<NextPointRefference>().nextPoint = b;
            b.AddComponent<NextPointRefference>().nextPoint = a;
            return new[] { a, b };
        }

        // An enemy with its waypoints and a target building ahead.
        static SimpleAiScript SimpleEnemy(float x, float z, bool boss)
        {
            var ai = At("Enemy", x, z).AddComponent<SimpleAiScript>();
            ai.gameObject.AddComponent<Rigidbody>();
            ai.gameObject.AddComponent<WeaponController>();
            // The turret is the enemy's first child and the gun is the turret's first child, which
            // the tests reach through GetChild(0) twice.
            Make("Gun", Make("Turret", ai.gameObject));
            if (boss)
            {
                ai.extraWeaponControllerForBoss = Make("Gun2", Make("Turret2", ai.gameObject)).AddComponent<WeaponController>();
            }
            // The two waypoints sit 10 units ahead of the enemy, at x and at x + 20.
            Waypoints(x, z + 10, x + 20, z + 10, "WayPoint");
            // Tower is untagged itself and hangs under a City object tagged TargetBuilding, 60
            // units ahead of the enemy.
            At("Tower", x, z + 60, "Untagged", At("City", 0, 0, "TargetBuilding"));
            return ai;
        }

        [Fact]
        public void SubmarineThrustsLiftsTurnsAndPullsDriftTowardForward()
        {
            SubmarineControl sub = null;
            Host.Build(() =>
            {
                sub = Add<SubmarineControl>("Sub");
                sub.thrust = sub.upwardForce = sub.turnForce = 100f;
                // The starting velocity (3, 0, 4) has a sideways part of 3 across the default
                // forward direction, +z.
                sub.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
            });
            Host.Run(0.5f);
            // After 0.5 s the sideways x must have shrunk into the range 0.1 to 2.9, pulled toward
            // forward but not gone, while GetSpeed reads 4 to two places.
            Assert.InRange(sub.GetComponent<Rigidbody>().velocity.x, 0.1f, 2.9f);
            Assert.Equal(4f, sub.GetSpeed(), 2);

            Host.SetAxis("Vertical", 1);
            Host.SetAxis("Horizontal", 1);
            // With both axes at 1 and an upward press, in half a second the sub must pass a speed
            // of 4.2, rise above y = 0.1 and yaw right by between 1 and 90 degrees.
            sub.UpDownPressed(1);
            Host.Run(0.5f);
            Assert.True(sub.GetSpeed() > 4.2f && sub.transform.position.y > 0.1f);
            Assert.InRange(sub.transform.eulerAngles.y, 1f, 90f);
        }

        [Fact]
        public void RobotDogIdlesFallsRunsBacksAndTurns()
        {
            RobotDogController dog = null;
            Host.Build(() =>
            {
                dog = Add<RobotDogController>("Dog");
                dog.transform.position = new Vector3(0, 5, 0);
                dog.gameObject.AddComponent<CharacterController>();
                dog.anim = dog.gameObject.AddComponent<Animation>();
                dog.speed = 8;
                dog.rotationSpeed = 90;
            });
            // Dropped from y = 5, the dog must idle and sit below 1.5 after 1.25 s; after it is
            // put back at 5, it must still be above 4.5 a quarter second later.
            Host.Run(1.25f);
            Assert.True(dog.anim.IsPlaying("IDLE") && dog.transform.position.y < 1.5f);
            dog.transform.position = new Vector3(0, 5, 0);
            Host.Run(0.25f);
            Assert.True(dog.transform.position.y > 4.5f);
            Host.Run(1f);

            Host.SetAxis("Vertical", 1);
            // Worked numbers: speed 8 for 0.5 s gives z = 4; backing up for 0.5 s must end at z =
            // 3, one unit back, so reverse runs at a quarter of forward speed.
            Host.Run(0.5f);
            Assert.True(dog.anim.IsPlaying("Run"));
            Assert.Equal(4f, dog.transform.position.z, 2);
            Host.SetAxis("Vertical", -1);
            Host.Run(0.5f);
            Assert.True(dog.anim.IsPlaying("Back"));
            Assert.Equal(3f, dog.transform.position.z, 2);
            Host.SetAxis("Vertical", 0);
            Host.SetAxis("Horizontal", 1);
            // rotationSpeed 90 degrees per second for 0.5 s gives a yaw of 45.
            Host.Run(0.5f);
            Assert.Equal(45f, dog.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void TransformationSwapsFormsCanvasesPositionAndYawAndPlaysTheMovie()
        {
            Transformation t = null;
            Host.Build(() =>
            {
                t = Add<Transformation>("Transformation");
                t.AnimalToVehicleVideoName = "ToTruck";
                t.VehicleToAnimalVideoName = "ToFalcon";
                t.canvasLiving = Make("CanvasLiving");
                t.canvasVehicle = Make("CanvasVehicle", null, false);
                t.characterLiving = At("Falcon", 1, 2);
                // The living form is pitched 20 and yawed 30; the vehicle must take its position
                // and only the yaw, so it ends at angles (0, 30, 0).
                t.characterLiving.transform.rotation = Quaternion.Euler(20, 30, 0);
                t.characterVehicle = Make("Truck", null, false);
            });
            t.ClickToTransformToVehicle();
            Assert.True(t.characterVehicle.activeSelf && t.canvasVehicle.activeSelf && Logged("Movie: ToTruck"));
            Assert.False(t.characterLiving.activeSelf || t.canvasLiving.activeSelf);
            Near(new Vector3(1, 0, 2), t.characterVehicle.transform.position);
            Near(new Vector3(0, 30, 0), t.characterVehicle.transform.eulerAngles);
            t.ClickToTranformToLiving();
            Assert.True(t.characterLiving.activeSelf && t.canvasLiving.activeSelf && Logged("Movie: ToFalcon"));
            Assert.False(t.characterVehicle.activeSelf || t.canvasVehicle.activeSelf);
        }

        [Fact]
        public void PlayerAimsAtTheEnemyInFrontFiresAndResetsTheGunsWhenTheLockGoes()
        {
            PlayerMethods player = null;
            SimpleAiScript enemy = null;
            Host.Build(() =>
            {
                player = Player(0, 0);
                enemy = SimpleEnemy(10, 50, false);
            });
            // The enemy at (10, 50) lies ahead of a player facing +z; within 0.04 s the lock must
            // be set and each gun must point at the enemy's turret.
            Host.Run(0.04f);
            Assert.True(player.isLocked);
            Aims(player.guns[0].transform, enemy.transform.GetChild(0));

            player.StartFire();
            // Firing for 0.1 s must launch six times on each of the two gun slots, and the 0.1 s
            // after StopFire must add none; FireMissile counts once on its own controller.
            Host.Run(0.1f);
            player.StopFire();
            Host.Run(0.1f);
            player.FireMissile();
            Assert.Equal(new[] { 6, 6 }, player.weaponControllerForGuns.shots);
            Assert.Equal(new[] { 1 }, player.weaponControllerForMissile.shots);

            // After a 90 degree turn, the lock must drop within one step and the guns must line up
            // with the player's forward again.
            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            Host.Step();
            Assert.False(player.isLocked);
            Near(player.transform.forward, player.guns[1].transform.forward);
        }

        [Fact]
        public void SnakeEnemyPatrolsThenStopsTurnsFiresAndReleasesTheLockWhenKilled()
        {
            EnemyAI snake = null;
            PlayerMethods falcon = null;
            GameObject[] points = null;
            Host.Build(() =>
            {
                // The falcon starts 1000 units back and faces away, so the snake begins on patrol.
                falcon = Player(-1000, 180);
                snake = Add<EnemyAI>("Snake");
                snake.gameObject.AddComponent<Animator>();
                snake.gameObject.AddComponent<NavMeshAgent>().speed = 10;
                snake.gameObject.AddComponent<WeaponController>();
                snake.healthBar = Add<Image>("Bar", snake.gameObject);
                snake.gun2 = Make("Gun2", snake.gameObject);
                snake.playerFalcon = falcon.gameObject;
                points = Waypoints(0, 30, 40, 30, "Untagged");
                snake.goal = points[0].transform;
            });
            var agent = snake.GetComponent<NavMeshAgent>();
            var animator = snake.GetComponent<Animator>();
            Host.Run(1f);
            Assert.True(animator.GetBool("Walk"));
            // The snake was given WP1 as its goal, yet after one second the agent's destination
            // must already be WP1's nextPoint.
            Assert.Equal(points[1].transform.position, agent.destination);

            // With the player 50 across and 140 ahead, within 0.4 s the snake must disable its
            // agent, stop walking, face the normalized (50, 0, 140) and fire 20 shots over its two
            // slots.
            falcon.transform.position = snake.transform.position + new Vector3(50, 0, 140);
            Host.Run(0.4f);
            Assert.False(agent.enabled || animator.GetBool("Walk"));
            Near(new Vector3(50, 0, 140).normalized, snake.transform.forward);
            Assert.Equal(20, snake.weapon.shots[0] + snake.weapon.shots[1]);
            Assert.True(falcon.isLocked);

            // The bar width starts at the stub's 100, and 25 damage must leave 99.75, that is 0.01
            // of width per point. The further 80 brings the total to 105, which must release the
            // falcon's lock at once; the object is gone only after the next step, when it compares
            // equal to null.
            snake.SendMessage("ApplyDamage", 25f);
            Assert.Equal(99.75f, snake.healthBar.rectTransform.sizeDelta.x, 3);
            snake.SendMessage("ApplyDamage", 80f);
            Assert.False(falcon.isLocked);
            Host.Step();
            Assert.True(snake == null);
        }

        [Fact]
        public void SimpleEnemyShootsTheBuildingOnItsWayThenStandsAndShootsThePlayer()
        {
            PlayerMethods player = null;
            SimpleAiScript boss = null;
            Host.Build(() =>
            {
                player = Player(-300, 0);
                boss = SimpleEnemy(0, 0, true);
            });
            // The gun on Turret: the first child of the boss's first child.
            Transform gun = boss.transform.GetChild(0).GetChild(0);
            WeaponController second = boss.extraWeaponControllerForBoss;
            // In 3 s the boss must get past x = 1 and z = 9 on its way to the waypoints, with its
            // second controller at 150 shots and its gun aimed at Tower.
            Host.Run(3f);
            Assert.True(boss.transform.position.x > 1f && boss.transform.position.z > 9f && second.shots[0] == 150);
            Aims(gun, Host.Find("Tower").transform);

            // With the player 50 units behind, the boss must stand still, aim its second gun at
            // the player and fire 6 more shots in 0.1 s to reach 156; CallDeath must then drop the
            // lock.
            player.transform.position = boss.transform.position + new Vector3(0, 0, -50);
            Host.Step();
            Vector3 standing = boss.transform.position;
            Host.Run(0.1f);
            Assert.Equal(standing, boss.transform.position);
            Aims(second.transform, player.transform);
            Assert.Equal(156, second.shots[0]);
            Assert.True(player.isLocked);
            boss.CallDeath();
            Assert.False(player.isLocked);
        }

        [Fact]
        public void SmallBehavioursAimSpinTweenSoundPlaceFoodAndKeepOnePlayerValues()
        {
            GunsLookAtScript gun = null;
            RotateObjects spinner = null;
            DOTweenAnimation panel = null;
            SoundHandler sound = null;
            FoodItemSample food = null;
            PlayerValues first = null, second = null;
            Host.Build(() =>
            {
                (gun = Add<GunsLookAtScript>("Gun")).lookAtObj = At("Target", 10, 0).transform;
                (spinner = Add<RotateObjects>("Spinner")).objects = new[] { Make("A"), Make("B") };
                Add<TweeningHandler>("Tweens");
                panel = Add<DOTweenAnimation>("Panel");
                sound = Add<SoundHandler>("Sound");
                sound.buttonClick = Add<AudioSource>("Click");
                sound.gameplay = Add<AudioSource>("Gameplay");
                sound.falconFly = Add<AudioSource>("Fly");
                food = Add<FoodItemSample>("Food");
                food.foodQuantity = Add<TextMeshProUGUI>("Count");
                food.foodModel = Host.Prefab(Make("Apple"));
                food.foodInstantiatePosition = At("Spot", 1, 3).transform;
                first = Add<PlayerValues>("Values");
                second = Add<PlayerValues>("Values2");
            });
            // One step turns the gun toward the target at (10, 0, 0), that is +x. Moving the
            // target to (0, 0, -10) must swing it to -z within 0.18 s.
            Host.Step();
            Near(Vector3.right, gun.transform.forward);
            gun.lookAtObj.position = new Vector3(0, 0, -10);
            Host.Run(0.18f);
            Near(-Vector3.forward, gun.transform.forward);
            // The second spun object must reach a yaw of 10 degrees after the step and the 0.18 s.
            Assert.Equal(10f, spinner.objects[1].transform.eulerAngles.y, 2);

            // Both calls go through the static tweeningInstance that the TweeningHandler object
            // sets up.
            TweeningHandler.tweeningInstance.PlayTween(panel.gameObject);
            Assert.True(panel.isPlaying && !panel.playingBackwards);
            TweeningHandler.tweeningInstance.PlayBackwardTween(panel.gameObject);
            Assert.True(panel.playingBackwards);

            sound.PlayButtonSound();
            sound.FalconFLySoundPlay();
            sound.GameplaySoundPlay();
            Assert.True(sound.buttonClick.isPlaying && sound.falconFly.isPlaying && sound.gameplay.isPlaying);
            sound.FalconFLySoundStop();
            sound.GameplaySoundPause();
            Assert.False(sound.falconFly.isPlaying || sound.gameplay.isPlaying);

            // Three items in the inventory show as "3", and the clone must appear at the spot (1,
            // 0, 3).
            food.Setup(new FoodItem { inInventory = 3 });
            food.InstantiateFoodItem();
            Assert.Equal("3", food.foodQuantity.text);
            Near(new Vector3(1, 0, 3), Host.Find("Apple(Clone)").transform.position);
            // Of the two PlayerValues, the first one created becomes instance and the second is
            // destroyed, so it compares equal to null.
            Assert.Same(first, PlayerValues.instance);
            Assert.True(second == null);
        }

        [Fact]
        public void PrefsOnlyRaiseTheUnlockedCountAndAddScoresAndSaveRowsDelete()
        {
            // The unlocked count only rises, so 3 then 2 leaves 3, while score writes add, so 100
            // then 30 gives 130.
            PrefsHandler prefs = PrefsHandler.GetInstance();
            prefs.UNLOCKED_LEVELS_COUNT = 3;
            prefs.UNLOCKED_LEVELS_COUNT = 2;
            prefs.PLAYER_CURRENT_SCORE = 100;
            prefs.PLAYER_CURRENT_SCORE = 30;
            SaveGame.Save("slot1", 5);
            AndroidPermissionsUsage.Instance.InitiatePermissionsUsage();
            SelectByTag.SelectObjectsWithTag();
            // The permission request and the tag selection must not log "denied".
            Assert.False(Logged("denied"));
            Assert.Equal(new[] { 3, 130 }, new[] { prefs.UNLOCKED_LEVELS_COUNT, prefs.PLAYER_CURRENT_SCORE });

            ListItem row = null;
            Host.Build(() =>
            {
                row = Add<ListItem>("Row");
                row.nameText = Add<Text>("Name", row.gameObject);
                row.dateText = Add<Text>("Date", row.gameObject);
                // The row points at the file that SaveGame.Save("slot1", 5) wrote under dataPath.
                row.file = new FileInfo(Path.Combine(dataPath, "slot1"));
            });
            Host.Step();
            // After a step the row shows the file name and its last write time; Delete must remove
            // the file and, after another step, the row itself.
            Assert.Equal(new[] { "slot1", row.file.LastWriteTime.ToString() }, new[] { row.nameText.text, row.dateText.text });
            row.Delete();
            Host.Step();
            Assert.False(File.Exists(row.file.FullName));
            Assert.True(row == null);
        }
    }
}
