/*
 * Exercises the door system in MediumSection2 and the secret door in EasySection1, driving each by
 * having the hero touch an object and then stepping frames. Broadcaster quest events are
 * collected, so that opening a door and entering the secret door can be seen to be reported. The
 * first button replaces itself with its used version and slides the door up about four units, and
 * StartAgain leaves the door there. The second button swaps only itself, leaving the first button
 * untouched.
 */
using System.Collections.Generic;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class DoorTests
    {
        [Fact]
        public void ADoorButtonSlidesTheDoorOpenAndShowsItUsed()
        {
            var host = ToLevel();
            var raised = new List<QuestType>();
            Broadcaster.Instance.QuestInteractionEventHandler += (s, e) => raised.Add(e.QuestType);
            host.Frames(2);
            var system = Place("MediumSection2").transform.Find("DoorSystem");
            var door = system.Find("Door");
            float start = door.localPosition.y;

            host.Touch(system.Find("DoorButton1").gameObject, Hero);
            host.Frames(70);

            Assert.Contains(QuestType.DOOR_SYSTEM_OPENED, raised);
            Assert.False(system.Find("DoorButton1").gameObject.activeSelf);
            Assert.True(system.Find("DoorButton1Used").gameObject.activeSelf);
            // Within 70 frames the door rises between 4 and 4.1 units above its start and then
            // rests with zero velocity.
            Assert.InRange(door.localPosition.y - start, 4, 4.1f);
            Assert.Equal(Vector2.zero, door.GetComponent<Rigidbody2D>().velocity);

            // After StartAgain and another 70 frames, the door stays at the same height rather
            // than moving back or further up.
            system.GetComponent<Assets.DoorSystemScript>().StartAgain();
            host.Frames(70);
            Assert.InRange(door.localPosition.y - start, 4, 4.1f);
        }

        [Fact]
        public void TheSecondButtonShowsItselfUsed()
        {
            var host = ToLevel();
            host.Frames(2);
            var system = Place("MediumSection2").transform.Find("DoorSystem");

            host.Touch(system.Find("DoorButton2").gameObject, Hero);

            Assert.True(system.Find("DoorButton1").gameObject.activeSelf);
            Assert.False(system.Find("DoorButton2").gameObject.activeSelf);
            Assert.True(system.Find("DoorButton2Used").gameObject.activeSelf);
        }

        [Fact]
        public void TheSecretDoorLeadsFromLevelTwoToFourAndBack()
        {
            var host = ToLevel();
            var raised = new List<QuestType>();
            Broadcaster.Instance.QuestInteractionEventHandler += (s, e) => raised.Add(e.QuestType);
            host.Frames(2);
            var section = Place("EasySection1");
            host.Frames(1);
            var door = section.transform.Find("DoorSpawner").Find("SecretDoor");
            // The spawner's secret door is switched on by hand, so the hero can touch it straight
            // away.
            door.gameObject.SetActive(true);

            host.Touch(door.gameObject, Hero);
            host.Frames(5);
            Assert.Contains(QuestType.SECRET_DOOR_ENTERED, raised);
            // Five frames after entry the door has faded below alpha 0.6, and 25 more frames bring
            // scene 4.
            Assert.True(door.GetComponent<SpriteRenderer>().color.a < 0.6f);
            host.Frames(25);

            Assert.Equal(4, Scene);
            // GoToOtherLevel with 0.5 returns the run to the level scene 2 within 30 frames.
            Manager.GoToOtherLevel(0.5f);
            host.Frames(30);
            Assert.Equal(2, Scene);
        }
    }
}
