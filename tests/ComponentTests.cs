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
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
        }

        static Vector3 Toward(Transform from, Transform to)
        {
            return (to.position - from.position).normalized;
        }

        static GameObject At(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
        {
            GameObject go = Make(name, parent);
            go.transform.position = position;
            go.tag = tag;
            return go;
        }

        static PlayerMethods Player(Vector3 position, float yaw)
        {
            PlayerMethods player = At("Player", position, "Player").AddComponent<PlayerMethods>();
            player.transform.rotation = Quaternion.Euler(0, yaw, 0);
            player.guns = new[] { Make("GunL", player.gameObject), Make("GunR", player.gameObject) };
            player.weaponControllerForGuns = player.gameObject.AddComponent<WeaponController>();
            player.weaponControllerForMissile = Add<WeaponController>("Missile", player.gameObject);
            return player;
        }

        // Two waypoints linked both ways, the first nearest to the origin.
        static GameObject[] Waypoints(Vector3 first, Vector3 second, string tag = "WayPoint")
        {
            GameObject a = At("WP1", first, tag);
            GameObject b = At("WP2", second, tag);
            a.AddComponent<NextPointRefference>().nextPoint = b;
            b.AddComponent<NextPointRefference>().nextPoint = a;
            return new[] { a, b };
        }

        static SimpleAiScript SimpleEnemy(bool boss)
        {
            SimpleAiScript ai = At("Enemy", Vector3.zero).AddComponent<SimpleAiScript>();
            ai.gameObject.AddComponent<Rigidbody>();
            ai.gameObject.AddComponent<WeaponController>();
            Make("Gun", Make("Turret", ai.gameObject));
            if (boss)
            {
                ai.extraWeaponControllerForBoss = Make("Gun2", Make("Turret2", ai.gameObject)).AddComponent<WeaponController>();
            }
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
                sub.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
            });
            Rigidbody body = sub.GetComponent<Rigidbody>();
            Host.Run(0.5f);
            Assert.InRange(body.velocity.x, 0.1f, 2.9f);
            Assert.Equal(4f, sub.GetSpeed(), 2);

            Host.SetAxis("Vertical", 1);
            Host.SetAxis("Horizontal", 1);
            sub.UpDownPressed(1);
            Host.Run(0.5f);
            Assert.True(sub.GetSpeed() > 4.2f);
            Assert.True(sub.transform.position.y > 0.1f);
            Assert.InRange(sub.transform.eulerAngles.y, 1f, 90f);
        }

        [Fact]
        public void SubmarineReversingInvertsTheTurnAndCountsNoSpeed()
        {
            SubmarineControl sub = null;
            Host.Build(() =>
            {
                sub = Add<SubmarineControl>("Sub");
                sub.turnForce = 100f;
                sub.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, -3);
            });
            Host.SetAxis("Horizontal", 1);
            Host.Run(0.5f);
            Assert.Equal(0f, sub.GetSpeed());
            Assert.InRange(sub.transform.eulerAngles.y, 270f, 359f);
        }

        [Fact]
        public void RobotDogIdlesRunsTurnsBacksAndFallsWhenOffTheGround()
        {
            RobotDogController dog = null;
            Host.Build(() =>
            {
                dog = At("Dog", new Vector3(0, 2, 0)).AddComponent<RobotDogController>();
                dog.gameObject.AddComponent<CharacterController>();
                dog.anim = dog.gameObject.AddComponent<Animation>();
                dog.speed = 8;
                dog.rotationSpeed = 90;
            });
            Host.Run(0.5f);
            Assert.True(dog.anim.IsPlaying("IDLE"));
            Assert.True(dog.verticalVelocity < 0 && dog.transform.position.y < 1.5f);

            Host.SetAxis("Vertical", 1);
            Host.Run(0.5f);
            Assert.True(dog.anim.IsPlaying("Run"));
            Assert.Equal(4f, dog.transform.position.z, 2);

            Host.SetAxis("Vertical", 0);
            Host.SetAxis("Horizontal", 1);
            Host.Run(0.5f);
            Assert.True(dog.anim.IsPlaying("Back"));
            Assert.Equal(45f, dog.transform.eulerAngles.y, 1);

            Vector3 before = dog.transform.position;
            Host.SetAxis("Horizontal", 0);
            Host.SetAxis("Vertical", -1);
            Host.Run(0.5f);
            Vector3 moved = dog.transform.position - before;
            Near(-dog.transform.forward, new Vector3(moved.x, 0, moved.z).normalized);
        }

        [Fact]
        public void TransformationSwapsFormsCanvasesPositionAndYawAndPlaysTheMovie()
        {
            Transformation t = null;
            Host.Build(() =>
            {
                t = Add<Transformation>("Transformation");
                t.AnimalToVehicleVideoName = "ToTruck.mp4";
                t.VehicleToAnimalVideoName = "ToFalcon.mp4";
                t.canvasLiving = Make("CanvasLiving");
                t.canvasVehicle = Make("CanvasVehicle", null, false);
                t.characterLiving = At("Falcon", new Vector3(1, 5, 2));
                t.characterLiving.transform.rotation = Quaternion.Euler(20, 30, 0);
                t.characterVehicle = At("Truck", new Vector3(9, 0, 9));
                t.characterVehicle.SetActive(false);
            });
            t.ClickToTransformToVehicle();
            Assert.True(t.characterVehicle.activeSelf && t.canvasVehicle.activeSelf);
            Assert.False(t.characterLiving.activeSelf || t.canvasLiving.activeSelf);
            Near(new Vector3(1, 5, 2), t.characterVehicle.transform.position);
            Near(new Vector3(0, 30, 0), t.characterVehicle.transform.eulerAngles);
            Assert.True(Logged("PlayFullScreenMovie: ToTruck.mp4"));

            t.characterVehicle.transform.SetPositionAndRotation(new Vector3(4, 0, 4), Quaternion.Euler(0, 90, 0));
            t.ClickToTranformToLiving();
            Assert.True(t.characterLiving.activeSelf && t.canvasLiving.activeSelf);
            Assert.False(t.characterVehicle.activeSelf || t.canvasVehicle.activeSelf);
            Near(new Vector3(4, 0, 4), t.characterLiving.transform.position);
            Near(new Vector3(20, 90, 0), t.characterLiving.transform.eulerAngles);
            Assert.True(Logged("PlayFullScreenMovie: ToFalcon.mp4"));
        }

        [Fact]
        public void PlayerAimsAtTheEnemyInFrontFiresAndResetsTheGunsWhenTheLockGoes()
        {
            PlayerMethods player = null;
            SimpleAiScript enemy = null;
            Host.Build(() =>
            {
                player = Player(Vector3.zero, 0);
                enemy = SimpleEnemy(false);
                enemy.transform.position = new Vector3(10, 0, 50);
                Waypoints(new Vector3(0, 0, 60), new Vector3(0, 0, 90));
                Make("Tower", At("City", new Vector3(0, 0, 200), "TargetBuilding"));
            });
            Host.Step();
            Host.Step();
            Assert.True(player.isLocked);
            Assert.Same(enemy.gameObject, player.enemyNear);
            Transform aim = enemy.transform.GetChild(0);
            Near(Toward(player.guns[0].transform, aim), player.guns[0].transform.forward);

            player.StartFire();
            Host.Run(0.1f);
            player.StopFire();
            Host.Run(0.1f);
            player.FireMissile();
            Assert.Equal(new[] { 6, 6 }, player.weaponControllerForGuns.shots);
            Assert.Equal(new[] { 1 }, player.weaponControllerForMissile.shots);

            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            Host.Step();
            Assert.False(player.isLocked);
            Near(player.transform.forward, player.guns[1].transform.forward);
        }

        [Fact]
        public void SnakeEnemyWalksItsWaypointsThenStopsTurnsAndFiresAndReleasesTheLockWhenKilled()
        {
            EnemyAI snake = null;
            PlayerMethods falcon = null;
            GameObject[] points = null;
            Host.Build(() =>
            {
                falcon = Player(new Vector3(0, 0, -1000), 180);
                snake = At("Snake", Vector3.zero).AddComponent<EnemyAI>();
                snake.gameObject.AddComponent<Animator>();
                snake.gameObject.AddComponent<NavMeshAgent>().speed = 10;
                snake.gameObject.AddComponent<WeaponController>();
                snake.healthBar = Add<Image>("Bar", snake.gameObject);
                snake.gun1 = Make("Gun1", snake.gameObject);
                snake.gun2 = Make("Gun2", snake.gameObject);
                snake.playerFalcon = falcon.gameObject;
                snake.playerTruck = Player(Vector3.zero, 0).gameObject;
                snake.playerTruck.SetActive(false);
                points = Waypoints(new Vector3(0, 0, 30), new Vector3(40, 0, 30), "Untagged");
                snake.goal = points[0].transform;
            });
            NavMeshAgent agent = snake.GetComponent<NavMeshAgent>();
            Host.Run(1f);
            Assert.True(snake.GetComponent<Animator>().GetBool("Walk"));
            Assert.Equal(points[1].transform.position, agent.destination);
            Assert.True(snake.transform.position.x > 0.5f);

            falcon.transform.position = snake.transform.position + new Vector3(0, 0, 150);
            Host.Run(0.2f);
            Vector3 stoppedAt = snake.transform.position;
            Host.Run(0.2f);
            Assert.Equal(stoppedAt, snake.transform.position);
            Assert.False(agent.enabled || snake.GetComponent<Animator>().GetBool("Walk"));
            Near(Vector3.forward, snake.transform.forward);
            Near(Toward(snake.gun1.transform, falcon.transform), snake.gun1.transform.forward);
            Assert.Equal(2, snake.weapon.shots.Count);
            Assert.Equal(20, snake.weapon.shots[0] + snake.weapon.shots[1]);
            Assert.Same(snake.gameObject, falcon.enemyNear);

            snake.SendMessage("ApplyDamage", 25f);
            Assert.Equal(75f, snake.health);
            Assert.Equal(99.75f, snake.healthBar.rectTransform.sizeDelta.x, 3);
            snake.SendMessage("ApplyDamage", 80f);
            Assert.False(falcon.isLocked);
            Host.Step();
            Assert.True(snake == null);
            Assert.False(falcon.isLocked);
        }

        [Fact]
        public void SimpleEnemyFollowsWaypointsShootingTheBuildingThenStandsAndShootsThePlayer()
        {
            PlayerMethods player = null;
            SimpleAiScript boss = null;
            GameObject tower = null;
            Host.Build(() =>
            {
                player = Player(new Vector3(0, 0, -300), 0);
                boss = SimpleEnemy(true);
                Waypoints(new Vector3(0, 0, 10), new Vector3(20, 0, 10));
                tower = At("Tower", new Vector3(0, 0, 60), "Untagged", At("City", Vector3.zero, "TargetBuilding"));
            });
            Transform gun = boss.transform.GetChild(0).GetChild(0);
            Host.Run(1f);
            Assert.InRange(boss.transform.position.z, 4f, 5.1f);
            Near(Toward(gun, tower.transform), gun.forward);
            Host.Run(2f);
            Assert.True(boss.transform.position.x > 1f);
            Assert.True(boss.extraWeaponControllerForBoss.shots[0] > 100);

            player.transform.position = boss.transform.position + new Vector3(0, 0, -50);
            Host.Step();
            Vector3 standing = boss.transform.position;
            int shots = boss.extraWeaponControllerForBoss.shots[0];
            Host.Run(0.1f);
            Assert.Equal(standing, boss.transform.position);
            Near(Toward(gun, player.transform), gun.forward);
            Assert.Equal(shots + 5, boss.extraWeaponControllerForBoss.shots[0]);
            Assert.True(player.isLocked);

            boss.CallDeath();
            Assert.False(player.isLocked);
        }

        [Fact]
        public void GunsLookAtTheirTargetAndRotateObjectsSpinOneDegreeAFrame()
        {
            GunsLookAtScript gun = null;
            GameObject target = null;
            RotateObjects spinner = null;
            Host.Build(() =>
            {
                gun = Add<GunsLookAtScript>("Gun");
                target = At("Target", new Vector3(10, 0, 0));
                gun.lookAtObj = target.transform;
                spinner = Add<RotateObjects>("Spinner");
                spinner.objects = new[] { Make("A"), Make("B") };
            });
            Host.Step();
            Near(Vector3.right, gun.transform.forward);
            target.transform.position = new Vector3(0, 0, -10);
            Host.Run(0.18f);
            Near(-Vector3.forward, gun.transform.forward);
            Assert.Equal(10f, spinner.objects[1].transform.eulerAngles.y, 2);
        }

        [Fact]
        public void TweensSoundsFoodItemsAndTheFirstPlayerValuesWork()
        {
            TweeningHandler tweens = null;
            DOTweenAnimation panel = null;
            SoundHandler sound = null;
            FoodItemSample food = null;
            PlayerValues first = null;
            PlayerValues second = null;
            Host.Build(() =>
            {
                tweens = Add<TweeningHandler>("Tweens");
                panel = Add<DOTweenAnimation>("Panel");
                sound = Add<SoundHandler>("Sound");
                sound.buttonClick = Add<AudioSource>("Click");
                sound.gameplay = Add<AudioSource>("Gameplay");
                sound.falconFly = Add<AudioSource>("Fly");
                food = Add<FoodItemSample>("Food");
                food.foodQuantity = Add<TextMeshProUGUI>("Count");
                food.foodModel = Host.Prefab(Make("Apple"));
                food.foodInstantiatePosition = At("Spot", new Vector3(1, 2, 3)).transform;
                first = Add<PlayerValues>("Values");
                second = Add<PlayerValues>("Values2");
            });
            Host.Step();
            Assert.Same(tweens, TweeningHandler.tweeingInstance);
            tweens.PlayTween(panel.gameObject);
            Assert.True(panel.isPlaying && !panel.playingBackwards);
            tweens.PlayBackwardTween(panel.gameObject);
            Assert.True(panel.playingBackwards);

            sound.PlayButtonSound();
            sound.FalconFLySoundPlay();
            sound.GameplaySoundPlay();
            Assert.True(sound.buttonClick.isPlaying && sound.falconFly.isPlaying && sound.gameplay.isPlaying);
            sound.FalconFLySoundStop();
            sound.GameplaySoundPause();
            Assert.False(sound.falconFly.isPlaying || sound.gameplay.isPlaying);

            food.Setup(new FoodItem { inInventory = 3 });
            Assert.Equal("3", food.foodQuantity.text);
            food.InstantiateFoodItem();
            Near(new Vector3(1, 2, 3), Host.Find("Apple(Clone)").transform.position);

            Assert.Same(first, PlayerValues.instance);
            Assert.True(second == null);
        }

        [Fact]
        public void PrefsOnlyRaiseTheUnlockedCountAddScoresAndSaveListRowsDelete()
        {
            PrefsHandler prefs = PrefsHandler.GetInstance();
            prefs.UNLOCKED_LEVELS_COUNT = 3;
            prefs.UNLOCKED_LEVELS_COUNT = 2;
            prefs.PLAYER_CURRENT_SCORE = 100;
            prefs.PLAYER_CURRENT_SCORE = 30;
            SaveGame.Save("slot1", 5);
            AndroidPermissionsUsage.Instance.InitiatePermissionsUsage();
            SelectByTag.SelectObjectsWithTag();
            Assert.False(Logged("denied"));

            Host.Reset(dataPath);
            Assert.Equal(3, prefs.UNLOCKED_LEVELS_COUNT);
            Assert.Equal(130, prefs.PLAYER_CURRENT_SCORE);

            ListItem row = null;
            Host.Build(() =>
            {
                row = Add<ListItem>("Row");
                row.nameText = Add<Text>("Name", row.gameObject);
                row.dateText = Add<Text>("Date", row.gameObject);
                row.file = new FileInfo(Path.Combine(dataPath, "slot1"));
            });
            Host.Step();
            Assert.Equal("slot1", row.nameText.text);
            Assert.Equal(row.file.LastWriteTime.ToString(), row.dateText.text);
            row.Delete();
            Host.Step();
            Assert.False(File.Exists(Path.Combine(dataPath, "slot1")));
            Assert.True(row == null);
        }
    }
}
