/*
 * Checks visual behaviour in the level and the menu. This covers background scrolling tied to the
 * camera, tube triggers that change a backdrop's alpha or a chest's draw order, the completion
 * text's path across the screen, and the menu ribbon and draw-order scripts. The tests move the
 * camera, place sections and fire trigger enter and leave by hand, then read transforms, materials
 * and renderers.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.LevelScripts;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class SceneryTests
    {
        [Fact]
        public void TheBackgroundScrollsWithTheCameraUnlessStopped()
        {
            var host = ToLevel();
            host.Frames(10);
            var material = Find("Background").GetComponent<Renderer>().material;
            float camera = Find("Main Camera").transform.position.x;
            // The texture offset is 0.009 times the camera's x, allowing up to 0.2 units of lag.
            // For example, at camera x = 10 it must lie between 0.0882 and 0.09.
            Assert.InRange(material.mainTextureOffset.x, (camera - 0.2f) * 0.009f, camera * 0.009f);

            // The player is stopped so that only the test's own shifts move the camera.
            Manager.Player.Stop();
            var scroll = Find("Background").GetComponent<ScrollScript>();
            scroll.Stop();
            float offset = material.mainTextureOffset.x;
            Find("Main Camera").transform.position += new Vector3(5, 0, 0);
            host.Frames(1);
            // While scrolling is stopped, a 5-unit camera move leaves the offset unchanged.
            Assert.Equal(offset, material.mainTextureOffset.x);

            scroll.StartAgain();
            Find("Main Camera").transform.position += new Vector3(5, 0, 0);
            host.Frames(1);
            // After StartAgain, the same 5-unit move adds 5 × 0.009 = 0.045 to the offset,
            // compared to 2 decimal places.
            Assert.Equal(offset + 5 * 0.009f, material.mainTextureOffset.x, 2);
        }

        [Fact]
        public void TubesFadeTheBackdropOrRaiseTheChestWhileTheHeroIsInside()
        {
            var host = ToLevel();
            host.Frames(2);
            var first = Place("EasySection1");
            var backdrop = first.transform.Find("NormalView").GetComponent<SpriteRenderer>();
            host.Touch(first.transform.Find("Tube").gameObject, Hero);
            // Inside the first section's Tube the backdrop drops to alpha 0.3, and leaving
            // restores full opacity.
            Assert.Equal(0.3f, backdrop.color.a);
            host.Leave(first.transform.Find("Tube").gameObject, Hero);
            Assert.Equal(1, backdrop.color.a);

            var second = Place("EasySection2");
            host.Touch(second.transform.Find("Tube2").gameObject, Hero);
            // Inside Tube2 the chest is drawn at sorting order 1, and leaving returns it to -4.
            Assert.Equal(1, second.transform.Find("Chest").GetComponent<SpriteRenderer>().sortingOrder);
            host.Leave(second.transform.Find("Tube2").gameObject, Hero);
            Assert.Equal(-4, second.transform.Find("Chest").GetComponent<SpriteRenderer>().sortingOrder);
        }

        [Fact]
        public void TheCompletionTextSlidesInHoldsAtTheCameraAndLeaves()
        {
            var host = ToLevel();
            host.Frames(2);
            // The text starts 10 units to the right of and 3 units above the camera.
            var text = Object.Instantiate(Manager.AmazingText, Find("Main Camera").transform.position + new Vector3(10, 3, 0), Quaternion.identity);
            host.Frames(35);
            float camera = Find("Main Camera").transform.position.x;
            Assert.InRange(text.transform.position.x, camera - 0.2f, camera);
            host.Frames(30);
            // After holding at the camera, the text moves on and must end up more than 5 units to
            // its left.
            Assert.True(text.transform.position.x < Find("Main Camera").transform.position.x - 5);
            host.Frames(90);
            // Unity's == operator reports a destroyed object as null. Assert.Null would fail here,
            // because the C# reference itself still exists.
            Assert.True(text == null);
        }

        [Fact]
        public void TheRibbonFollowsTheMouseAndTheBringScriptsSetDrawOrder()
        {
            var host = ToMenu();
            // Holding the left button for one frame with the pointer at the right edge must pull
            // the ribbon past x = 5.
            Input.HoldMouseButton(0, true);
            Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f, 0);
            host.Frames(1);
            Input.HoldMouseButton(0, false);

            Assert.True(Find("Ribbon").transform.position.x > 5);
            Assert.Equal(0, Find("Backdrop").transform.GetSiblingIndex());
            Assert.Equal("Foreground", Find("Backdrop").GetComponent<Canvas>().sortingLayerName);
            host.Click("Exit");
            // After Exit opens a dialog, its root must be the ModalManager's last child so it
            // draws over the rest.
            Assert.Equal(ModalManager.Instance.transform.childCount - 1, ModalManager.Instance.ModalDialogRoot.transform.GetSiblingIndex());
        }
    }
}
